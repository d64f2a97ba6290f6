/*
 * Converts a Pronto hex IR code into a carrier frequency and an on/off pattern in microseconds,
 * then sends it through MainActivity's static ConsumerIrManager. The assembly attribute lets
 * shared Forms code resolve IIrBlaster through DependencyService.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Hardware;
using Java.Lang;
using Exception = System.Exception;

[assembly: Dependency(typeof(TorneVik.Droid.IrBlaster_Android))]

namespace TorneVik.Droid
{
	class IrBlaster_Android : IIrBlaster
	{
		public void Blast(string ProntoCodes)
		{
			TransmitProntoCode(ProntoCodes);
		}
		public void Transmit(int carrierFrequency, int[] pattern)
		{
			// Sends nothing when MainActivity has set mCIR to null because the device lacks an
			// emitter.
			MainActivity.mCIR?.Transmit(carrierFrequency, pattern);
		}
		private void TransmitProntoCode(string prontoHexCode)
		{
			string[] Pronto = prontoHexCode.Split(' ');
			int FrequencyCode = Convert.ToInt32(Pronto[1], 16);
			// For example, frequency word 006D = 109 gives 1000000 / (109 * 0.241246) = 1000000 /
			// 26.2958, which truncates to 38028 Hz.
			int CarrierFrequency = (int)(1000000 / (FrequencyCode * 0.241246));
			int SequenceOnePairs = Convert.ToInt32(Pronto[2], 16);
			int SequenceTwoPairs = Convert.ToInt32(Pronto[3], 16);
			int[] IrPattern = new int[(SequenceOnePairs * 2) + (SequenceTwoPairs * 2)];

			int count = 0;
			int SequenceOneStart = 4;
			int SequenceOneEnd = SequenceOneStart + (SequenceOnePairs * 2);

			for (int i = SequenceOneStart; i < SequenceOneEnd; i++)
			{
				// Each word counts carrier cycles. At 38028 Hz one cycle is 1000000 / 38028 = 26
				// µs in integer division, so word 0016 = 22 becomes 572 µs.
				IrPattern[count] = Convert.ToInt32(Pronto[i], 16) * (1000000 / CarrierFrequency);
				count++;
			}
			int SequenceTwoEnd = SequenceOneEnd + (SequenceTwoPairs * 2);
			for (int i = SequenceOneEnd; i < SequenceTwoEnd; i++)
			{
				IrPattern[count] = Convert.ToInt32(Pronto[i], 16) * (1000000 / CarrierFrequency);
				count++;
			}
			try
			{
				MainActivity.mCIR.Transmit(CarrierFrequency, IrPattern);
			}
			catch (Exception ex)
			{

			}
		}
	}
}
