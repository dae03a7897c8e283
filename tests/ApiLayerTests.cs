using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ApiLayer;
using Balance.Backend;
using Xunit;

namespace Balance.Tests
{
	public class ApiLayerTests
	{
		static DateTime At(int hour)
		{
			return DateTime.Today.AddHours(hour);
		}

		[Fact]
		public void SlotsAndClashes()
		{
			var dal = new Dal(Path.GetTempFileName());
			// A 9:30 start with 3 details is expected to give slots at 9, 10 and 11. So 8 with 2
			// reaches 9 and clashes, 11:45 falls in the 11 slot, and 12 starts after the last
			// slot.
			dal.AddDetails(At(9).AddMinutes(30), 1, 3);
			Assert.Equal(new[] { At(9), At(10), At(11) }, dal.All<Detail>().Select(x => x.Date).OrderBy(x => x));
			Assert.False(dal.IsAlreadyExists(At(12), 2));
			Assert.True(dal.IsAlreadyExists(At(8), 2));
			Assert.True(dal.IsAlreadyExists(At(11).AddMinutes(45), 1));
		}

		[Fact]
		public void SelectedEventForSlot()
		{
			var dal = new Dal(Path.GetTempFileName());
			// Runs for h = 9 and 14 only, giving T9 in slots 9–10 and T14 in 14–15. So 15 finds
			// T14 and 16 finds nothing.
			for (int h = 9; h < 15; h += 5)
			{
				var ev = new Event { Title = "T" + h, Date = At(h), Duration = 2 };
				dal.Add(ev);
				dal.AddDetails(ev.Date, ev.Id, 2);
			}
			Assert.Equal("T14", EventHelper.GetSelectedEvent(dal, At(15)).Title);
			Assert.Null(EventHelper.GetSelectedEvent(dal, At(16)));
		}

		[Fact]
		public void DateInCurrentWeek()
		{
			// The Sunday that opens this week; every weekday's date is expected within the seven
			// days after it and keeps 13:20.
			var sunday = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
			foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
			{
				var d = EventHelper.GetDateTime(day, At(13).AddMinutes(20));
				Assert.Equal(day, d.DayOfWeek);
				Assert.InRange(d, sunday, sunday.AddDays(7));
				Assert.Equal(new TimeSpan(13, 20, 0), d.TimeOfDay);
			}
		}

		[Fact]
		public void CurrentSituationFigures()
		{
			var dal = new Dal(Path.GetTempFileName());
			foreach (var score in new[] { 8, 9, 9 })
				dal.Add(new Event { Cateogory = 0, Duration = 1, Score = score });
			dal.Add(new Event { Cateogory = 1, Duration = 6, Score = 2 });
			var rows = "";
			// Personal has 3 one-hour events and Professional one of 6 hours, so of 9 hours they
			// get 33 and 67 percent. Their mean scores, 8.67 rounding to 9 and 2, give Scales[1]
			// and Scales[8].
			dal.CurrentSituation((p, t, s) => rows += p + "|" + t + "|" + s + ";");
			// Mock.Scales position is 10 minus Index.
			Assert.Equal("33|Personal|" + Mock.Scales[1].Title + ";67|Professional|" + Mock.Scales[8].Title + ";0|Physical|;", rows);
		}

		[Fact]
		public async Task ClientSuccessAndFailure()
		{
			int port = Support.FreePort();
			using var server = Server.Start(port);
			var url = $"http://127.0.0.1:{port}/api/Account/Register";
			var client = new BaseClient(new HttpClientHandler());
			var user = new User { firstName = "Ann", lastName = "Lee", email = Guid.NewGuid() + "@x.org", password = "pw", confirmPassword = "pw" };
			Login login = null;
			var calls = "";
			// The same user is registered twice: the first call succeeds and the second fails
			// because the e-mail is taken, hence "sf".
			await client.Post<Login>(url, user, x => { login = x; calls += "s"; }, () => calls += "f");
			await client.Post<Login>(url, user, x => calls += "s", () => calls += "f");
			Assert.Equal("sf", calls);
			Assert.Equal(user.email, login.user.email);
		}
	}
}
