/*
 * Contract for infrared output: Pronto code text, or a carrier frequency with a pulse pattern.
 */
namespace TorneVik
{
    public interface IIrBlaster
    {
        void Blast(string ProntoCodes);
		void Transmit(int carrierFrequency, int[] pattern);
    }
}
