using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Android.OS;
using TorneVik;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

// The app's state is static (the activity's IR manager, Forms' Application and DependencyService).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the app as the launcher does, through MainActivity.OnCreate on the stand-ins, and
/// reads what it produced: the IR sends and dialogs the phone printed, the preferences, the screen.
/// </summary>
public class TorneVikTests
{
    /// <summary>
    /// This is the first byte of every frame the tests decode, and it is the same for every command
    /// asserted here.
    /// </summary>
    const string Header = "10110010";
    /// <summary>
    /// xUnit builds a new instance per test, so this holds only one test's output. Two Starts in
    /// one test share it, which is why LastFrame reads only the last send.
    /// </summary>
    readonly StringWriter printed = new StringWriter();

    /// <summary>
    /// One Looper serves all tests, taking the place of the main thread in Phone.Main. IsBackground
    /// lets the test host exit while Loop still waits on its queue.
    /// </summary>
    static TorneVikTests()
    {
        new Thread(Looper.Loop) { IsBackground = true }.Start();
        // The view model's timers fire on the thread pool, while each test holds a pool thread
        // through its gestures; spare threads keep a busy two-core machine from firing them late.
        ThreadPool.SetMinThreads(16, 16);
    }

    /// <summary>
    /// Starts on a new preferences file holding the given values, past the first start unless told.
    /// </summary>
    void Start(bool firstRun = false, bool hasIrEmitter = true, string prefs = null, params (string key, string value)[] saved)
    {
        // The stub reads this variable on every Get and Set, so it must be set before the
        // Preferences.Set calls below. A new temp file is empty and reads as no keys.
        Environment.SetEnvironmentVariable("XAMARIN_ESSENTIALS_PREFERENCES", prefs ?? Path.GetTempFileName());
        // Without this key, the app treats the start as its first and shows the help.
        if (!firstRun) Preferences.Set("IsFirstRun", false);
        // Values are stored as text; the stub's Get(key, int) parses "30" back to 30.
        foreach (var (key, value) in saved) Preferences.Set(key, value);
        // This is synchronized because the UI loop and pool timers print too. It is set before
        // Phone.Start, so the dialog printed during OnCreate is captured.
        Console.SetOut(TextWriter.Synchronized(printed));
        Phone.Start(hasIrEmitter);
    }

    /// <summary>
    /// Each IR send printed so far: the carrier, then the pattern.
    /// </summary>
    List<int[]> Sent() => printed.ToString().Split('\n').Where(l => l.StartsWith("IR "))
        .Select(l => Regex.Matches(l, @"\d+").Select(m => int.Parse(m.Value)).ToArray()).ToList();

    /// <summary>
    /// Decodes the last send: 38 kHz, the given number of identical frames, each a header, three
    /// bytes each followed by its bitwise inverse, and the end marker. Returns the three bytes.
    /// </summary>
    string LastFrame(int repeats = 2)
    {
        var sent = Sent().Last();
        Assert.Equal(38000, sent[0]);
        var frames = new List<string>();
        var bits = "";
        // Index 0 is the carrier; from index 1 on, the values come in mark/space pairs.
        for (int i = 1; i < sent.Length; i += 2)
        {
            // A 4200/4500 pair opens a frame and clears bits, and 550/4500 closes it. A 350 mark
            // followed by 1700 or 600 gives a 1 or a 0, so "10" reads as 350 1700 350 600.
            if (sent[i] == 4200) { Assert.Equal(4500, sent[i + 1]); bits = ""; }
            else if (sent[i] == 550) { Assert.Equal(4500, sent[i + 1]); frames.Add(bits); }
            else { Assert.Equal(350, sent[i]); Assert.Contains(sent[i + 1], new[] { 600, 1700 }); bits += sent[i + 1] == 1700 ? "1" : "0"; }
        }
        Assert.Equal(repeats, frames.Count);
        Assert.All(frames, f => Assert.Equal(frames[0], f));
        Assert.Equal(48, frames[0].Length);
        // Byte k starts at 16k and its inverse at 16k+8, so for 10011111 the next eight bits must
        // be 01100000.
        var bytes = Enumerable.Range(0, 3).Select(k => frames[0].Substring(16 * k, 8)).ToArray();
        for (int k = 0; k < 3; k++)
            Assert.Equal(string.Concat(bytes[k].Select(c => c == '0' ? '1' : '0')), frames[0].Substring(16 * k + 8, 8));
        return string.Join(" ", bytes);
    }

    static void Do(params string[] gestures)
    {
        // An unrecognised gesture fails the test instead of doing nothing.
        foreach (var gesture in gestures)
            Assert.True(Phone.Gesture(gesture));
    }

    [Fact]
    public void FirstStartShowsDefaultsAndHelpAndSendsNothing()
    {
        Start(firstRun: true);
        var screen = Phone.Screen();
        // Color.ToHex puts alpha first, so the heat yellow #FFFC4F prints as #FFFFFC4F.
        Assert.Contains("\"25\" #FFFFFC4F", screen);
        Assert.Contains("SunYellow100.png", screen);
        // At the default speed one fan image shows; NextStartRestoresWhatWasSaved expects two
        // after one step right.
        Assert.Single(Regex.Matches(screen, "FanYellow100"));
        Assert.Contains("FingerDown3SecWhiteOnOff100.png", screen);
        Assert.Empty(Sent());
    }

    [Fact]
    public void WithoutIrEmitterWarnsAndTransmitsNothing()
    {
        // A missing emitter still lets gestures change the screen, but nothing is sent.
        Start(hasIrEmitter: false);
        Assert.Contains("dialog: Your device doesn't have IR Emitter", printed.ToString());
        Do("swipe up");
        Assert.Contains("\"26\"", Phone.Screen());
        Assert.Empty(Sent());
    }

    [Fact]
    public void SwipeUpAndDownChangeTemperatureSaveAndSend()
    {
        Start();
        Do("swipe up");
        Assert.Equal($"{Header} 10011111 11011100", LastFrame());
        Assert.Contains("\"26\"", Phone.Screen());
        Assert.Equal(26, Preferences.Get("Temperature", 0));
        Assert.Contains("vibrate 50 ms", printed.ToString());
        Do("swipe down");
        Assert.Equal($"{Header} 10011111 11001100", LastFrame());
        Assert.Equal(25, Preferences.Get("Temperature", 0));
    }

    [Fact]
    public void SwipeRightAndLeftStepTheFanSpeed()
    {
        Start();
        var codes = new List<string>();
        foreach (var gesture in new[] { "swipe right", "swipe right", "swipe right", "swipe left" })
        {
            Do(gesture);
            // The fan speed is read from the top four bits of the second byte.
            codes.Add(LastFrame().Split(' ')[1].Substring(0, 4));
        }
        Assert.Equal(new[] { "0101", "0011", "1011", "0011" }, codes);
        Assert.Equal("0011", Preferences.Get("FanSpeed", ""));
    }

    [Fact]
    public void DoubleTapSwitchesHeatAndCool()
    {
        Start();
        Do("double");
        // Only the third byte changes between cool (11000000) and heat (11001100).
        Assert.Equal($"{Header} 10011111 11000000", LastFrame());
        Assert.Contains("\"25\" #FF84FFFC", Phone.Screen());
        Assert.Contains("SnowflakeLightBlue100.png", Phone.Screen());
        Do("double");
        Assert.Equal($"{Header} 10011111 11001100", LastFrame());
        Assert.Contains("\"25\" #FFFFFC4F", Phone.Screen());
        Assert.Equal("1100", Preferences.Get("Mode", ""));
    }

    [Fact]
    public void SingleTapSendsOneSwingFrameAfterASecondAndFlashesTheVanes()
    {
        Start();
        Do("tap");
        Assert.Empty(Sent());
        // 1300 ms leaves margin over the one-second delay before the single-frame send.
        Do("wait 1300");
        Assert.Single(Sent());
        Assert.Equal($"{Header} 00001111 11100000", LastFrame(repeats: 1));
        double opacity = 0;
        Phone.OnUi(() => opacity = Application.Current.MainPage.FindByName<Grid>("gridVSwing").Opacity);
        // 0.2 is the resting opacity given by IsSwingVertical2Opacity.
        Assert.True(opacity > 0.2);
    }

    [Fact]
    public void HoldTogglesPowerOffThenOn()
    {
        // "True" is parsed by bool.Parse in the stub's Get(key, bool).
        Start(saved: ("IsOn", "True"));
        Do("hold");
        Assert.Equal($"{Header} 01111011 11100000", LastFrame());
        Assert.False(Preferences.Get("IsOn", true));
        Do("hold");
        // Turning power back on resends the plain 25-degree heat frame.
        Assert.Equal($"{Header} 10011111 11001100", LastFrame());
        Assert.True(Preferences.Get("IsOn", false));
    }

    [Fact]
    public void CornerTapShowsHelpForFiveSeconds()
    {
        Start();
        var offUi = new List<string>();
        // The handler is added on the UI thread and records property names raised from any other
        // thread.
        Phone.OnUi(() => ((INotifyPropertyChanged)Application.Current.MainPage.BindingContext).PropertyChanged +=
            (s, e) => { if (Thread.CurrentThread != Looper.MainThread) offUi.Add(e.PropertyName); });
        Do("corner");
        Assert.Contains("FingerDown3SecWhiteOnOff100.png", Phone.Screen());
        // 5200 ms covers the five-second help period with margin.
        Do("wait 5200");
        Assert.DoesNotContain("FingerDown3SecWhiteOnOff100.png", Phone.Screen());
        Assert.Empty(Sent());
        // Bound views are the UI thread's: the help flag is cleared there, not on the timer's thread.
        Assert.Empty(offUi);
    }

    [Fact]
    public void NextStartRestoresWhatWasSaved()
    {
        var prefs = Path.GetTempFileName();
        Start(prefs: prefs);
        Do("swipe up", "swipe right", "double");
        // The second Start creates a new activity, so the state can only come from the shared
        // file.
        Start(prefs: prefs);
        var screen = Phone.Screen();
        Assert.Contains("\"26\" #FF84FFFC", screen);
        Assert.Equal(2, Regex.Matches(screen, "FanLightBlue100").Count);
    }

    [Fact]
    public void FallbackBannerShowsWhenNoAdLoads()
    {
        Start();
        // The ad stub posts its failure during OnCreate, and the queue is FIFO, so the banner is
        // set before Screen runs.
        Assert.Contains("banner", Phone.Screen());
    }

    [Fact]
    public void BlastTransmitsTheProntoCode()
    {
        Start();
        DependencyService.Get<IIrBlaster>().Blast("0000 006D 0001 0001 0010 0020 0030 0040");
        // Each burst word is multiplied by 26: 0x10 gives 416.
        Assert.Equal(new[] { 38028, 16 * 26, 32 * 26, 48 * 26, 64 * 26 }, Sent().Single());
    }

    [Fact]
    public void LimitsHoldAndShortSwipeCountsAsTap()
    {
        Start(saved: new[] { ("Temperature", "30"), ("FanSpeed", "1011") });
        Do("swipe up", "swipe right");
        // From the stored top speed 1011, a further swipe right keeps those fan bits.
        Assert.Equal($"{Header} 10111111 10111100", LastFrame());
        Start(saved: new[] { ("Temperature", "17"), ("FanSpeed", "1001") });
        Do("swipe down", "swipe left");
        Assert.Equal($"{Header} 10011111 00001100", LastFrame());

        Start();
        // This 100 dp upward move is far shorter than the quarter-screen "swipe up", and it counts
        // as a tap: one swing frame, temperature unchanged.
        Phone.Swipe(200, 400, 200, 300);
        Do("wait 1300");
        Assert.Equal($"{Header} 00001111 11100000", LastFrame(repeats: 1));
        Assert.Contains("\"25\"", Phone.Screen());
    }
}
