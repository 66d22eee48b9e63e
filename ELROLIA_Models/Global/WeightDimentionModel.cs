/*
 * Holds one CN's volume weight, piece count and dimensions, together with its status, activity
 * date and time, and branch.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Global
{
    public class WeightDimentionModel
    {
        public string CN_Number { get; set; }
        public decimal Vol_Weight { get; set; }
        public int Pcs { get; set; }
        public decimal Length { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// The date is a string while the time is a TimeSpan, so the date and the time travel as
        /// two values of different types.
        /// </summary>
        public string Activity_Date { get; set; }
        public TimeSpan Activity_Time { get; set; }
        public uint Branch_Id { get; set; }
    }
}
