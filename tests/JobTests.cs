using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ApiLayer;
using Balance.Android;
using Balance.Backend;
using Balance.Stubs;
using Xunit;

namespace Balance.Tests
{
    /// <summary>
    /// The app's jobs, driven on the device from its MainLauncher screen with the backend stand-in.
    /// </summary>
    public class JobTests
    {
        static readonly string backend = "http://127.0.0.1:" + StartBackend();
        readonly Device device = new Device();
        readonly string email = Guid.NewGuid() + "@x.org";
        string data, screen;

        static int StartBackend()
        {
            var port = Support.FreePort();
            Server.Start(port);
            return port;
        }

        public JobTests()
        {
            DailyViewFragment.SelectedDayOfWeek = DateTime.Today.DayOfWeek;
        }

        string Launch(bool newData = true)
        {
            if (newData) data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var hosts = new Dictionary<string, string> { ["backend.example"] = backend, ["accounts.google.com"] = backend, ["www.googleapis.com"] = backend };
            return screen = device.Launch(typeof(App).Assembly, data, hosts);
        }

        string Do(params string[] commands)
        {
            foreach (var command in commands) screen = device.Run(command);
            return screen;
        }

        /// <summary>The number of the first (or last) line on the screen that holds the text.</summary>
        string No(string text, bool last = false, string within = null)
        {
            var lines = (within ?? screen).Split('\n').Where(l => l.Contains(text));
            return (last ? lines.Last() : lines.First()).Split(' ')[0];
        }

        /// <summary>The calendar row of the given hour of the day.</summary>
        string Row(int hour) => screen.Split("#timeTV")[hour + 1];

        string Register()
        {
            Launch();
            return Do("tap getStartedBtn", "type txtFirstname Ann", "type txtLastname Lee", "type txtEmail " + email, "type txtPassword pw", "tap getStartedBtn");
        }

        void LogActivity(int hour, string name, string category, int duration, int score)
        {
            Do("tap " + No("#linearLayout_nextButton", within: Row(hour)), "type txtEventName " + name, "tap " + category);
            Do("tap " + No("Button [" + duration + "]"), "tap " + No("Button [" + score + "]", true), "tap btnarrow");
        }

        [Fact]
        public void CreateAccountByEmail()
        {
            Assert.StartsWith("== CurrentSituationActivity", Register());
        }

        [Fact]
        public void SignUpMistakes()
        {
            Launch();
            Assert.Contains("All fields are mandatory", Do("tap getStartedBtn", "tap getStartedBtn"));
            Register();
            Launch();
            Do("tap getStartedBtn", "type txtFirstname Bo", "type txtLastname Ng", "type txtEmail " + email, "type txtPassword pw2");
            Assert.Contains(Strings.UnableCreateAccount, Do("tap 1", "tap getStartedBtn"));
        }

        [Fact]
        public void LogInByEmail()
        {
            Register();
            Launch();
            Assert.Contains("All fields are mandatory", Do("type txtEmail " + email, "tap btnlogin"));
            Assert.Contains("toast: Failure", Do("tap " + No("Button \"OK\""), "type txtPassword wrong", "tap btnlogin"));
            Assert.StartsWith("== CurrentSituationActivity", Do("type txtPassword pw", "tap btnlogin"));
        }

        [Fact]
        public void ResetPassword()
        {
            Register();
            Launch();
            Do("tap forgotPassword");
            Assert.Contains("Email is required", Do("tap " + No("Button \"OK\"", true)));
            Do("tap " + No("Button \"OK\"", true), "tap forgotPassword");
            Do("type " + No("EditText \"\"", true) + " " + email);
            Assert.Contains("An email has been sent", Do("tap " + No("Button \"OK\"", true)));
        }

        [Fact]
        public void FacebookSignIn()
        {
            Launch();
            Do("tap signUpFacebook");
            Do("type " + No("[name]") + " Ann Lee", "type " + No("[email]") + " " + email);
            Assert.StartsWith("== CurrentSituationActivity", Do("tap " + No("\"Log in\"")));
            Launch(false);
            Assert.StartsWith("== MenuActivity", Do("tap signUpFacebook"));
        }

        [Fact]
        public void GoogleSignIn()
        {
            Launch();
            Do("tap signUpGoogle");
            Assert.Contains("toast: Fail to authenticate!", Do("tap " + No("\"Cancel\"")));
            Do("tap signUpGoogle");
            Do("type " + No("[name]") + " Ann Lee", "type " + No("[email]") + " " + email);
            Assert.StartsWith("== CurrentSituationActivity", Do("tap " + No("\"Sign in\"")));
            Assert.Contains(email, BaseClient.Pref.GetString("GPlusKey"));
            Assert.StartsWith("== MenuActivity", Do("back", "tap signUpGoogle"));
        }

        [Fact]
        public void RememberedLogin()
        {
            Register();
            Assert.StartsWith("== MenuActivity", Launch(false));
        }

        [Fact]
        public void CurrentSituation()
        {
            Register();
            Assert.Contains("-- dialog", Do("tap headline"));
            Assert.DoesNotContain("-- dialog", Do("tap btnSubmit"));
            Do("tap btnMenu");
            LogActivity(9, "Run", "tvPhysical", 2, 9);
            LogActivity(13, "Read", "tvPersonal", 2, 3);
            Do("tap btnSituation");
            Assert.Contains("Physical: 50% " + Mock.Scales[1].Title, screen);
            Assert.Contains("Personal: 50% " + Mock.Scales[7].Title, screen);
            Assert.StartsWith("== MenuActivity", Do("tap btnMenu"));
        }

        [Fact]
        public void Menu()
        {
            Register();
            Do("tap btnMenu");
            var other = (int)(DateTime.Today.DayOfWeek + 1) % 7;
            Assert.Contains("[" + other + "] ", screen);
            Assert.EndsWith("#0F7696", Do("tap " + No("[" + other + "]")).Split('\n').First(l => l.Contains("[" + other + "]")));
            Assert.StartsWith("== CurrentSituationActivity", Do("tap btnSituation"));
        }

        [Fact]
        public void LogActivityFromEmptySlot()
        {
            Register();
            Do("tap btnMenu");
            LogActivity(9, "Run", "tvPhysical", 2, 9);
            Assert.StartsWith("== MenuActivity", screen);
            Assert.Contains("#txtScore \"9\"", Row(10));
            Assert.Contains("#textView_title \"Run\"", Row(10));
            Assert.Contains("#E0E0E0", Row(9));
            Do("tap " + No("#linearLayout_nextButton", within: Row(14)), "type txtEventName R");
            Assert.DoesNotContain("suggest", screen);
            Do("back");
            LogActivity(15, "Read", "tvPersonal", 1, 5);
            Do("tap " + No("#linearLayout_nextButton", within: Row(8)));
            Assert.Contains("suggest: Read", Do("type txtEventName R"));
            Do("tap " + No("Button [2]"), "tap btnarrow");
            Assert.Contains(Strings.Conflit, screen);
            Assert.StartsWith("== AddCalendrEvent", screen);
            Do("tap " + No("\"OK\"", true), "back");
            Assert.Contains("#textView_title\n", Row(8));
        }

        [Fact]
        public void EditActivityFromHeldSlot()
        {
            Register();
            Do("tap btnMenu");
            LogActivity(9, "Run", "tvPhysical", 2, 9);
            Do("tap " + No("#linearLayout_nextButton", within: Row(9)));
            Assert.Contains("#txtEventName \"Run\"", screen);
            Assert.EndsWith("#0F7696", screen.Split('\n').First(l => l.Contains("Button [2]")));
            Assert.EndsWith("#0F7696", screen.Split('\n').Last(l => l.Contains("[9]")));
            Assert.EndsWith("#27AE60", screen.Split('\n').First(l => l.Contains("#tvPhysical")));
            Do("tap llTime");
            Do("type " + No("EditText", true) + " 14:00", "tap " + No("\"OK\"", true), "tap btnarrow");
            Assert.DoesNotContain("Run", Row(9) + Row(10));
            Assert.Contains("\"Run\"", Row(14));
            Assert.Contains("\"Run\"", Row(15));
        }
    }
}
