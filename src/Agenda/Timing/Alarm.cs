/*
 * Pairs an action with the day on which it should run. The Date setter keeps only the calendar day
 * and drops the time of day.
 */
using System;

namespace Agenda.Timing
{
    public class Alarm
    {
        public Alarm(DateTime date, System.Action action)
        {
            Date = date;
            this.Action = action;
        }

        DateTime date;

        public DateTime Date
        {
            get
            {
                return this.date;
            }
            set
            {
                this.date = value.Date;
            }
        }

        public System.Action Action;
    }
}
