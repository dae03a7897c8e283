/*
 * Supplies a fixed eleven-step productivity scale, from 10 for direct goal progress down to 0 for
 * a negative outcome, each step carrying a hex display colour.
 */
using System;
using System.Collections.Generic;

namespace ApiLayer
{
    public class Mock
    {
        public Mock()
        {
        }

        /// <summary>
        /// Colour strings shared by the scale entries: Index 8 to 10 use green, 4 to 7 yellow and 0
        /// to 3 red.
        /// </summary>
        private static string red = "#FE3A3B";
        private static string green = "#4EB204";
        private static string yellow = "#E9C001";

        /// <summary>
        /// Entries run in descending Index order, so position i holds Index 10 - i; for example
        /// Scales[3] is Index 7, yellow. The field is static and assignable, so a change made
        /// through it is seen by every reader.
        /// </summary>
        public static List<Scale> Scales = new List<Scale>() {
            new Scale() { Index = 10 , Color = green, Title = "DIRECT GOAL PROGRESS-MULTIPLE CATEGORY ACHIEVEMENT"},
            new Scale() { Index = 9 , Color = green, Title = "RESULTS OR PROGRESS FOR A GOAL OR CATEGORY"},
            new Scale() { Index = 8 , Color = green, Title = "POSITIVE GAIN BUT NOT TOWARD A GOAL"},
            new Scale() { Index = 7 , Color = yellow, Title = "PRODUCTIVE OUTCOMES FOR LOWER PRIORITY STUFF"},
            new Scale() { Index = 6 , Color = yellow, Title = "MINIMAL PRODUCTIVITY"},
            new Scale() { Index = 5 , Color = yellow, Title = "MINIMAL RETURNS OR DOWNTIME"},
            new Scale() { Index = 4 , Color = yellow, Title = "ACTIONS THAT COULD BE IMPROVED"},
            new Scale() { Index = 3 , Color = red, Title = "VERY LITTLE POSITIVE GAIN"},
            new Scale() { Index = 2 , Color = red, Title = "NO CHANCE OF PRODUCING GAIN"},
            new Scale() { Index = 1 , Color = red, Title = "VERY UNPRODUCTIVE"},
            new Scale() { Index = 0 , Color = red, Title = "RESULTS IN NEGATIVE OUTCOME"}
        };
    }
}
