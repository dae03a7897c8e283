/*
 * Data shapes shared by the API and storage layers: the login payload sent as JSON, fixed message
 * texts, score scales, and the two SQLite tables for events and their hour slots.
 */
using System;
using SQLite;

namespace ApiLayer
{
    public class Login
    {
        /// <summary>
        /// Json.NET writes property names as they stand, so these lower-case names become the JSON
        /// keys.
        /// </summary>
        public User user { get; set; }
    }

    public class User
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string confirmPassword { get; set; }
        public string profile_thumnail { get; set; }
    }

    // Starts at 1 so that an unset preference (0) on a fresh install does not read as a Balance login.
    public enum LoginType
    {
        /// <summary>
        /// Facebook and GooglePlus follow on as 2 and 3.
        /// </summary>
        Balance = 1, Facebook, GooglePlus
    }

    public static class Strings
    {
        public const string ForgotPassword = "Forgot Password";
        public const string UnableCreateAccount = "Unable to create the account";
        public const string Conflit = "This time slot is already taken";
    }

    public class Scale
    {
        public int Index { get; set; }
        public string Color { get; set; }
        public string Title { get; set; }
    }

    public class Event
    {
        /// <summary>
        /// sqlite-net assigns Id on insert, and Detail.EventId refers back to it.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Dal compares this with (int)CategoryType, so it holds the enum's numeric value.
        /// </summary>
        public int Cateogory { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Counted in whole hours: AddDetails writes one row per hour, and CurrentSituation sums
        /// this for its percentages.
        /// </summary>
        public int Duration { get; set; }
        /// <summary>
        /// The rounded average per category picks the Scale with the matching Index.
        /// </summary>
        public int Score { get; set; }
    }

    // One row per hour slot an event holds.
    public class Detail
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int EventId { get; set; }
        /// <summary>
        /// Stored on the hour, because AddDetails rounds it down.
        /// </summary>
        public DateTime Date { get; set; }
    }
}
