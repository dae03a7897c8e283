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
		/// <summary>
		/// Static, so one backend on one free port serves every test of the class.
		/// </summary>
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
			// The selected day is static, so without this a day picked in an earlier test would
			// carry into this one.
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

		/// <summary>The line of the screen (or of within) that holds the text, the last one when asked.</summary>
		string Line(string text, bool last = false, string within = null)
		{
			var lines = (within ?? screen).Split('\n').Where(l => l.Contains(text));
			return last ? lines.Last() : lines.First();
		}

		/// <summary>
		/// Each printed view line starts with its number, so "3 Button [2] ..." becomes "tap 3".
		/// </summary>
		string Tap(string text, bool last = false, string within = null) => Do("tap " + Line(text, last, within).Split(' ')[0]);

		/// <summary>The calendar row of the given hour of the day.</summary>
		string Row(int hour) => screen.Split("#timeTV")[hour + 1];

		string Register()
		{
			Launch();
			// The first getStartedBtn tap opens the form and the second submits it.
			return Do("tap getStartedBtn", "type txtFirstname Ann", "type txtLastname Lee", "type txtEmail " + email, "type txtPassword pw", "tap getStartedBtn");
		}

		string SignIn(string button)
		{
			// The stub sign-in screen's fields are found by their name and email tags.
			Do("type " + Line("[name]").Split(' ')[0] + " Ann Lee", "type " + Line("[email]").Split(' ')[0] + " " + email);
			return Tap(button);
		}

		void LogActivity(int hour, string name, string category, int duration, int score)
		{
			// Opens the hour's slot, names and categorises the activity, then picks duration and
			// score. The score is matched with last because the duration buttons carry the same
			// numbers and print first.
			Tap("#linearLayout_nextButton", within: Row(hour));
			Do("type txtEventName " + name, "tap " + category);
			Tap("Button [" + duration + "]");
			Tap("Button [" + score + "]", true);
			Do("tap btnarrow");
		}

		[Fact]
		public void CreateAccountByEmail()
		{
			Launch();
			// The second tap submits the still empty form.
			Assert.Contains("All fields are mandatory", Do("tap getStartedBtn", "tap getStartedBtn"));
			Assert.StartsWith("== CurrentSituationActivity", Register());
			// Registering the same e-mail again is refused by the backend.
			Assert.Contains(Strings.UnableCreateAccount, Register());
		}

		[Fact]
		public void LogInByEmail()
		{
			Register();
			Launch();
			Assert.Contains("All fields are mandatory", Do("type txtEmail " + email, "tap btnlogin"));
			// Dismisses the alert so the next login attempt is on screen.
			Tap("\"OK\"");
			Assert.Contains("toast: Failure", Do("type txtPassword wrong", "tap btnlogin"));
			Assert.StartsWith("== CurrentSituationActivity", Do("type txtPassword pw", "tap btnlogin"));
		}

		[Fact]
		public void ResetPassword()
		{
			Register();
			Launch();
			Do("tap forgotPassword");
			// Submitting the reset dialog with no e-mail.
			Assert.Contains("Email is required", Tap("\"OK\"", true));
			Tap("\"OK\"", true);
			Do("tap forgotPassword");
			// The dialog's empty EditText is the last such line on screen.
			Do("type " + Line("EditText \"\"", true).Split(' ')[0] + " " + email);
			Assert.Contains("An email has been sent", Tap("\"OK\"", true));
		}

		[Fact]
		public void FacebookSignIn()
		{
			Launch();
			Do("tap signUpFacebook");
			Assert.StartsWith("== CurrentSituationActivity", SignIn("\"Sign in\""));
			Assert.Contains(email, BaseClient.Pref.GetString("FBDataKey"));
			// With the same data folder the stored Facebook data is expected to lead straight to
			// the menu.
			Launch(false);
			Assert.StartsWith("== MenuActivity", Do("tap signUpFacebook"));
		}

		[Fact]
		public void GoogleSignIn()
		{
			Launch();
			Do("tap signUpGoogle");
			// Cancel completes the authenticator without an account.
			Assert.Contains("toast: Fail to authenticate!", Tap("\"Cancel\""));
			Do("tap signUpGoogle");
			Assert.StartsWith("== CurrentSituationActivity", SignIn("\"Sign in\""));
			Assert.Contains(email, BaseClient.Pref.GetString("GPlusKey"));
			// With the Google key now stored, the next Google tap goes straight to the menu.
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
			Assert.Contains("Personal: 0% \"", screen);
			Assert.Contains("-- dialog", Do("tap headline"));
			Assert.DoesNotContain("-- dialog", Do("tap btnSubmit"));
			Do("tap btnMenu");
			LogActivity(9, "Run", "tvPhysical", 3, 9);
			LogActivity(13, "Read", "tvPersonal", 1, 3);
			Do("tap btnSituation");
			// Run takes 3 of the 4 logged hours and Read 1, so 75 and 25 percent. Scores 9 and 3
			// give Scales[1] and Scales[7].
			Assert.Contains("Physical: 75% " + Mock.Scales[1].Title, screen);
			Assert.Contains("Personal: 25% " + Mock.Scales[7].Title, screen);
			Assert.StartsWith("== MenuActivity", Do("tap btnMenu"));
		}

		[Fact]
		public void Menu()
		{
			Register();
			Do("tap btnMenu");
			LogActivity(9, "Run", "tvPhysical", 1, 9);
			// The tag of tomorrow's day button, wrapping Saturday (6) to Sunday (0).
			var other = "[" + (int)(DateTime.Today.DayOfWeek + 1) % 7 + "]";
			Tap(other);
			Assert.EndsWith("#0F7696", Line(other));
			Assert.DoesNotContain("Run", screen);
			Assert.StartsWith("== CurrentSituationActivity", Do("tap btnSituation"));
		}

		[Fact]
		public void LogActivityFromEmptySlot()
		{
			Register();
			Do("tap btnMenu");
			LogActivity(9, "Run", "tvPhysical", 2, 9);
			// The 2-hour Run at 9 is expected to show its score in row 9 and its title in row 10.
			Assert.Contains("#textView_title \"Run\"", Row(10));
			Assert.Contains("#txtScore \"9\"", Row(9));
			Assert.Contains("#Gray_Container #E0E0E0", Row(9));
			Tap("#linearLayout_nextButton", within: Row(14));
			// No suggestion is expected while only Run is logged, and Read is suggested once it
			// has been.
			Assert.DoesNotContain("suggest", Do("type txtEventName R"));
			Do("back");
			LogActivity(15, "Read", "tvPersonal", 1, 5);
			Tap("#linearLayout_nextButton", within: Row(8));
			Assert.Contains("suggest: Read", Do("type txtEventName R"));
			Tap("Button [2]");
			// A 2-hour activity from 8 would reach 9, which Run holds, so the conflict alert is
			// expected.
			Assert.Contains(Strings.Conflit, Do("tap btnarrow"));
			Tap("\"OK\"", true);
			Do("back");
			// Backing out leaves row 8 with an empty title.
			Assert.Contains("#textView_title\n", Row(8));
		}

		[Fact]
		public void EditActivityFromHeldSlot()
		{
			Register();
			Do("tap btnMenu");
			LogActivity(9, "Run", "tvPhysical", 2, 9);
			Tap("#linearLayout_nextButton", within: Row(9));
			Assert.Contains("#txtEventName \"Run\"", screen);
			Assert.EndsWith("#0F7696", Line("Button [2]"));
			Assert.EndsWith("#0F7696", Line("Button [9]", true));
			Assert.EndsWith("#27AE60", Line("#tvPhysical"));
			// Moving the start to 14:00 is expected to carry the 2-hour Run from rows 9–10 to
			// 14–15.
			Do("tap llTime");
			Do("type " + Line("EditText", true).Split(' ')[0] + " 14:00");
			Tap("\"OK\"", true);
			Do("tap btnarrow");
			Assert.DoesNotContain("Run", Row(9) + Row(10));
			Assert.Contains("\"Run\"", Row(14) + Row(15));
		}
	}
}
