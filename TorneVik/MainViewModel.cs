/*
 * Turns touch gestures into air-conditioner state and sends that state as an infrared pulse
 * pattern. Mode, temperature, fan speed and power are kept in preferences, and each of their
 * setters rebuilds a frame through BlastCurrState. BlastCurrState spells the frame as a string of
 * header, bit and end symbols, expands it with gen_raw_timing into durations, and hands them to
 * the IIrBlaster found through DependencyService. TouchEvent uses the press and release points and
 * three timers to tell long press, swipe, single tap and double tap apart. The timer callbacks and
 * the touch handler share the waiting and handled flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TouchTracking;
using Xamarin.Forms;

namespace TorneVik
{
    class MainViewModel : PropChangedNotifiableBase
    {

        #region Properties

        bool _IsSettingsVisible; public bool IsSettingsVisible { get { return _IsSettingsVisible; } set { SetProperty(ref _IsSettingsVisible, value); } }
        /// <summary>
        /// Showing help arms tmrCloseHelp once for 5000 ms (a period of 0 means no repeat), so help
        /// hides itself; showing it again restarts the count.
        /// </summary>
        bool _IsHelpVisible; public bool IsHelpVisible { get { return _IsHelpVisible; } set { SetProperty(ref _IsHelpVisible, value); if (_IsHelpVisible) { tmrCloseHelp.Change(5000, 0); } } }
        /// <summary>
        /// Each state setter notifies, saves to preferences, then sends the whole state, so the
        /// stored value is already updated even if the send throws.
        /// </summary>
        string _Mode; public string Mode { get { return _Mode; } set { SetProperty(ref _Mode, value); Xamarin.Essentials.Preferences.Set("Mode", _Mode); BlastCurrState(false); } }
        int _Temperature; public int Temperature { get { return _Temperature; } set { SetProperty(ref _Temperature, value); Xamarin.Essentials.Preferences.Set("Temperature", _Temperature); BlastCurrState(false); } }
        string _FanSpeed; public string FanSpeed { get { return _FanSpeed; } set { SetProperty(ref _FanSpeed, value); Xamarin.Essentials.Preferences.Set("FanSpeed", _FanSpeed); BlastCurrState(false); } }
        /// <summary>
        /// Turning on sends the full state frame; turning off passes true, so BlastCurrState sends
        /// its fixed power-off frame instead.
        /// </summary>
        bool _IsOn; public bool IsOn { get { return _IsOn; } set { SetProperty(ref _IsOn, value); Xamarin.Essentials.Preferences.Set("IsOn", _IsOn); BlastCurrState(!_IsOn); } }

        #endregion

        #region IR packet generation

        /// <summary>
        /// Four-bit groups kept as text; BlastCurrState joins two groups into one byte before
        /// appending that byte's inverse.
        /// </summary>
        static class FanSpeeds
        {
            public static string fs_1 = "1001";
            public static string fs_2 = "0101";
            public static string fs_3 = "0011";
            public static string fs_Auto = "1011";
            public static string fs_OFF = "1110";
        }
        static class Powers
        {
            public static string p_ON = "1111";
            public static string p_OFF = "1011";
        }
        public static class Modes
        {
            public static string m_cool = "0000";
            public static string m_heat = "1100";
        }
        static string Temperatures_OFF = "1110";
        /// <summary>
        /// Indexed by temperature minus 17, so the 14 entries cover 17 to 30; for example 25 gives
        /// index 8 and the group "1100".
        /// </summary>
        static string[] Temperatures_17_30 =
        {
            "0000",
            "0001",
            "0011",
            "0010",
            "0110",
            "0111",
            "0101",
            "0100",
            "1100",
            "1101",
            "1001",
            "1000",
            "1010",
            "1011",
        };

        /// <summary>
        /// gen_raw_timing copies these durations into the raw pattern; a mark and the space after
        /// it make up one symbol.
        /// </summary>
        const int TORNADO_AIRCON1_HDR_MARK = 4200;
        const int TORNADO_AIRCON1_HDR_SPACE = 4500;
        const int TORNADO_AIRCON1_BIT_MARK = 350;
        const int TORNADO_AIRCON1_ZERO_SPACE = 600;
        const int TORNADO_AIRCON1_ONE_SPACE = 1700;
        const int TORNADO_AIRCON1_MSG_END_MARK = 550;
        const int TORNADO_AIRCON1_MSG_END_SPACE = 4500;

        /// <summary>
        /// H and h add one entry each, while 0, 1 and E add a mark and a space; any other character
        /// adds nothing. So "Hh" plus 48 bits plus "E" yields 2 + 96 + 2 = 100 entries, and a 0 bit
        /// differs from a 1 bit only in its space.
        /// </summary>
        static int[] gen_raw_timing(string message)
        {
            List<int> o = new List<int>();
            foreach (var c in message)
                switch (c)
                {
                    case 'H': o.Add(TORNADO_AIRCON1_HDR_MARK); break;
                    case 'h': o.Add(TORNADO_AIRCON1_HDR_SPACE); break;

                    case '0':
                        o.Add(TORNADO_AIRCON1_BIT_MARK);
                        o.Add(TORNADO_AIRCON1_ZERO_SPACE);
                        break;
                    case '1':
                        o.Add(TORNADO_AIRCON1_BIT_MARK);
                        o.Add(TORNADO_AIRCON1_ONE_SPACE);
                        break;
                    case 'E':
                        o.Add(TORNADO_AIRCON1_MSG_END_MARK);
                        o.Add(TORNADO_AIRCON1_MSG_END_SPACE);
                        break;
                }
            return o.ToArray();
        }
        #endregion

        /// <summary>
        /// Raised by the single-tap timer on the UI thread, just before the swing frame is sent.
        /// </summary>
        public event EventHandler DoVSwingAnimation;
        #region Init

        const int KEY_COMMAND_REPEATS = 5;
        System.Threading.Timer tmrLongPress;
        System.Threading.Timer tmrSingleTapDetected;
        System.Threading.Timer tmrCloseHelp;
        /// <summary>
        /// Set by the long-press callback so the Released that ends that press does nothing more.
        /// </summary>
        bool LongPressHandled = false;
        /// <summary>
        /// True from a first tap until a second tap, a swipe, or the single-tap timer ends the
        /// wait.
        /// </summary>
        bool IsWaitingToSecondTap = false;
        TouchTrackingPoint PressedLocation;
        /// <summary>
        /// A second tap within this many milliseconds flips the mode; a long press must be held for
        /// WaitForLongPressInMilSec.
        /// </summary>
        int WaitForSecondTapInMilSec = 1000;
        int WaitForLongPressInMilSec = 3000;

        public MainViewModel()
        {
            // Backing fields are filled directly, so loading the saved state sends no IR frame at
            // startup.
            _IsOn = Xamarin.Essentials.Preferences.Get("IsOn", false);
            _Mode = Xamarin.Essentials.Preferences.Get("Mode", Modes.m_heat);
            _Temperature = Xamarin.Essentials.Preferences.Get("Temperature", 25);
            _FanSpeed = Xamarin.Essentials.Preferences.Get("FanSpeed", FanSpeeds.fs_1);

            // One-shot timer armed on each press. If it fires before release, it stops itself,
            // marks the press handled and toggles power, which sends an on or off frame.
            // Exceptions are swallowed, so a failed send does not escape the pool thread.
            tmrLongPress = new System.Threading.Timer((s) =>
            {
                try
                {
                    tmrLongPress.Change(-1, -1);
                    LongPressHandled = true;
                }
                catch (Exception)
                {
                }
                try { IsOn = !_IsOn; }
                catch (Exception)
                {
                }
            });

            // Fires on a pool thread; the swing runs on the UI thread, as touches do, and only while
            // the wait is still on, so a second tap or a swipe that came first sends no swing.
            tmrSingleTapDetected = new System.Threading.Timer((s) => Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (!IsWaitingToSecondTap) return;
                    IsWaitingToSecondTap = false;
                    tmrSingleTapDetected.Change(-1, -1);
                    DoVSwingAnimation?.Invoke(this, EventArgs.Empty);
                    // The swing frame is fixed and is sent once, not doubled.
                    BlastCurrState(false, true);
                }
                catch (Exception)
                {
                }
            }));
            // Fires on a pool thread; the bound flag is cleared on the UI thread.
            tmrCloseHelp = new System.Threading.Timer((s) => Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    IsHelpVisible = false;
                }
                catch (Exception)
                {
                }
            }));

            // The stored flag is cleared before help is shown, so help opens only while that flag
            // is still unset, then closes after 5 s.
            if (Xamarin.Essentials.Preferences.Get("IsFirstRun", true))
            {
                Xamarin.Essentials.Preferences.Set("IsFirstRun", false);
                IsHelpVisible = true;
            }
        }
        #endregion

        #region Touch works

        /// <summary>
        /// Pressed records the start point and arms the long press; Released decides what the
        /// gesture was.
        /// </summary>
        public void TouchEvent(TouchActionEventArgs e)
        {
            switch (e.Type)
            {
                case TouchActionType.Pressed:
                    {
                        PressedLocation = e.Location;
                        tmrLongPress.Change(WaitForLongPressInMilSec, -1);
                        break;
                    }
                case TouchActionType.Released:
                    {
                        // Checks run in order, and the first match ends the gesture: a handled
                        // long press, open help (the tap is swallowed and help waits for its
                        // timer), open settings (closed), then a release in the 30 by 30 top-left
                        // corner, which toggles help.
                        if (LongPressHandled) { LongPressHandled = false; break; }
                        if (IsHelpVisible) { tmrLongPress.Change(-1, -1); break; }
                        if (IsSettingsVisible) { IsSettingsVisible = false; tmrLongPress.Change(-1, -1); break; }
                        if (e.Location.Y < 30 && e.Location.X < 30)
                        {
                            tmrLongPress.Change(-1, -1);
                            IsHelpVisible = !IsHelpVisible;
                            break;
                        }

                        // Deltas run from the press point to the release point. The vertical test
                        // comes first, so a diagonal swipe that is large on both axes counts as a
                        // temperature change.
                        float yDiff = e.Location.Y - PressedLocation.Y;
                        float xDiff = e.Location.X - PressedLocation.X;

                        // A move larger than height / 6.4 counts, so on a 640-unit screen the
                        // threshold is 100. Up (negative y) raises the temperature and down lowers
                        // it, clamped to 17..30 so the table index stays within 0..13.
                        if (Math.Abs(yDiff) > ((App.ScreenHeightXf) / 6.4))
                        {
                            if (yDiff < 0)
                            {
                                Temperature = Math.Max(17, Math.Min(30, _Temperature + 1));
                            }
                            else
                            {
                                Temperature = Math.Max(17, Math.Min(30, _Temperature - 1));
                            }
                            // A swipe cancels any pending first tap, so that tap is not later sent
                            // as a swing.
                            tmrLongPress.Change(-1, -1);
                            tmrSingleTapDetected.Change(-1, -1);
                            IsWaitingToSecondTap = false;

                            break;
                        }
                        // A horizontal move larger than width / 4.5 steps the fan speed: +1 to the
                        // right, -1 to the left.
                        if (Math.Abs(xDiff) > (App.ScreenWidthXf / 4.5))
                        {
                            FanSpeed = GetNextFanSpeed(Math.Sign(xDiff));
                            tmrLongPress.Change(-1, -1);
                            tmrSingleTapDetected.Change(-1, -1);
                            IsWaitingToSecondTap = false;

                            break;
                        }
                        tmrLongPress.Change(-1, -1);


                        // A first tap starts the wait; a second tap within it cancels the
                        // single-tap timer and flips between heat and cool.
                        if (!IsWaitingToSecondTap)
                        {
                            IsWaitingToSecondTap = true;
                            tmrSingleTapDetected.Change(WaitForSecondTapInMilSec, -1);

                        }
                        else
                        {
                            tmrSingleTapDetected.Change(-1, -1);
                            IsWaitingToSecondTap = false;
                            //SweepMode

                            if (_Mode == Modes.m_heat)
                                Mode = Modes.m_cool;
                            else Mode = Modes.m_heat;
                        }

                        break;
                    }

            }
        }

        private string GetNextFanSpeed(int dir)
        {
            // fs_OFF is not a stop. If the current speed is not in the list, IndexOf gives -1, so
            // dir +1 lands on entry 0 and dir -1 clamps to entry 0.
            var l = new[] { FanSpeeds.fs_1, FanSpeeds.fs_2, FanSpeeds.fs_3, FanSpeeds.fs_Auto }.ToList();
            var i = l.IndexOf(_FanSpeed);
            // The index is clamped to 0..3, so stepping stops at the ends: fs_3 (index 2) with +1
            // gives fs_Auto, and a further +1 stays on fs_Auto.
            var oi = Math.Max(0, Math.Min(3, i + dir));
            return l[oi];
        }

        /// <summary>
        /// Builds three bytes, each followed by its bit inverse: a fixed first byte, then fan and
        /// power, then temperature and mode. Power-off takes precedence over swing, and both use
        /// fixed bytes; for example fs_1 with power on gives "1001 1111" followed by "0110 0000".
        /// </summary>
        private void BlastCurrState(bool bPowerOff = false, bool bSwing = false)
        {
            string sCu = "1011 0010";
            string sFan, sTempMode;

            if (bPowerOff)
            {
                sFan = "0111 1011";
                sTempMode = "1110 0000";
            }
            else if (bSwing)
            {
                sFan = "0000 1111";
                sTempMode = "1110 0000";
            }
            else
            {
                sFan = _FanSpeed + " " + Powers.p_ON;
                sTempMode = Temperatures_17_30[_Temperature - 17] + " " + _Mode;
            }

            // The spaces only aid reading and are stripped, leaving "Hh", 48 bits and "E".
            var s = ("Hh " + sCu + " " + sCu.Inverted01() + " " + sFan + " " + sFan.Inverted01() + " " + sTempMode + " " + sTempMode.Inverted01() + " E").Replace(" ", "");

            var out1 = gen_raw_timing(s);
            List<int> outAll = new List<int>();
            outAll.AddRange(out1);
            if (!bSwing)
                outAll.AddRange(out1); //double only one button press

            // The pattern goes out on a 38000 carrier, 200 entries for a normal frame and 100 for
            // a swing, and each send is followed by a 50 ms vibration.
            DependencyService.Get<IIrBlaster>().Transmit(38000, outAll.ToArray());
            Xamarin.Essentials.Vibration.Vibrate(50);

        }

        #endregion
    }

    public static class Extensions
    {
        /// <summary>
        /// Swaps 0 and 1 by way of the temporary letter o and leaves other characters, such as
        /// spaces, unchanged; "1011 0010" becomes "0100 1101". Any o already in the input also
        /// comes out as 1.
        /// </summary>
        public static string Inverted01(this string str)
        {
            return str.Replace("0", "o").Replace("1", "0").Replace("o", "1");
        }
    }
}
