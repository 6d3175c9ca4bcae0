/*
 * Advances an in-game calendar from real frame time and raises day and month events as the date
 * crosses boundaries. Update turns Time.deltaTime into days through TimeFactor and SecondsPerDay.
 * It then walks LastUpdateDateTime forward one day at a time until it catches up, firing OnDayTick
 * per step and OnMonthTick when the month changes. Alarms are dated callbacks checked in DayTick,
 * which Awake subscribes to OnDayTick. SetTimeScale picks TimeFactor and broadcasts
 * OnTimeScaleChange, while AddDays and SetDateTime jump the clock and resync LastUpdateDateTime so
 * Update does not replay the skipped days.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Advance.Utilities;
using Agenda.Views;

namespace Agenda.Timing
{
	public class TimeManager : MonoBehaviour {

		/// <summary>
		/// Set in Awake, so the last TimeManager to wake is the one reached through Instance.
		/// </summary>
		public static TimeManager Instance;
		
		private float CurrentRealTime;
		[Range(1,31)][Header("Initial Date")]
		public int InitialDay = 1;
		[Range(1, 12)]
		public int InitialMonth = 1;
		[Range(2015, 2100)]
		public int InitialYear = 2015;
		public DateTime InitialDate;
		[Header("Time scale")]
		public float SecondsPerDay = (1f/3f);
		public float NormalTimeFactor;
		public float FastTimeFactor;
		
		public TimeScale TimeScale = TimeScale.Normal;
		public TimeScale LastTimeScale = TimeScale.Normal;
		public SafeEvent<TimeScale> OnTimeScaleChange = new SafeEvent<TimeScale>();
		/// <summary>
		/// Starts at 1 and is only replaced by SetTimeScale, with 0, NormalTimeFactor or
		/// FastTimeFactor.
		/// </summary>
		public float TimeFactor = 1;

		public DateTime DateTime;
		public DateTime Date { get { return DateTime.Date; } }
		/// <summary>
		/// The day is zero-padded but the month is not, e.g. 5 March 2015 gives 05/3/2015; the
		/// slashes follow the culture's date separator.
		/// </summary>
		public string DateDDMMYYYY { get { return Date.ToString("dd/M/yyyy"); } }

		public List<Alarm> Alarms = new List<Alarm>();
      
		public SafeEvent OnDayTick = new SafeEvent();
		public SafeEvent OnMonthTick = new SafeEvent();
		public SafeEvent OnTimeSet = new SafeEvent();
		public DateTime _dateDuration;
		/// <summary>
		/// Uses Date, so the time-of-day fraction is dropped from the elapsed span.
		/// </summary>
		public TimeSpan DateDuration { get { return Date - InitialDate; } }
		/// <summary>
		/// Day ticks have been raised up to this point; Update advances it a day at a time to catch
		/// up with DateTime.
		/// </summary>
		private DateTime LastUpdateDateTime;
		private DateTime LastUpdateDate { get { return LastUpdateDateTime.Date; } }

		public TimeScale PlayerSpeedChoice;

		public bool CanPlayerChangeTimeScale = true;

		private void Awake() {
			Instance = this;

			// Throws if the inspector day does not exist in that month, e.g. day 31 with month 2.
			DateTime = new DateTime(InitialYear, InitialMonth, InitialDay);
			InitialDate = DateTime.Date;
			LastUpdateDateTime = Date;

			OnDayTick.AddListener(DayTick);
		}

		private void Start() {
		}

		private void Update() {
			CurrentRealTime += Time.deltaTime;
			// E.g. deltaTime 0.02, TimeFactor 1 and SecondsPerDay 1/3 add 0.06 days; a TimeFactor
			// of 0 freezes the date.
			DateTime = DateTime.AddDays(Time.deltaTime * TimeFactor / SecondsPerDay);
			int lastMonth = LastUpdateDateTime.Month;
			// A frame that spans several days fires one OnDayTick per day; the month is compared
			// after stepping, so OnMonthTick follows the tick for the last day of a month.
			while(DateTime.DayOfYear != LastUpdateDateTime.DayOfYear) {
				OnDayTick.Invoke();
				lastMonth = LastUpdateDateTime.Month;
				LastUpdateDateTime = LastUpdateDateTime.AddDays(1);
				if(LastUpdateDateTime.Month != lastMonth) {
					OnMonthTick.Invoke();
				}
			}
		}

		/// <summary>
		/// A past date runs the action at once and logs an error instead of storing it; otherwise
		/// the alarm waits for DayTick.
		/// </summary>
		public void AddAlarm(DateTime date, Action action) {
			if(date < DateTime) {
				action();
				Debug.LogError("Invoking alarm with passed date");
			}
			else {
				Alarms.Add(new Alarm(date, action));
			}
		}

		private void DayTick() {
			//Alarms
			for(int i=0; i<Alarms.Count; i++) {
				Alarm alarm = Alarms[i];
				if(alarm.Date == Date) {
					alarm.Action();
					Alarms.RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// With no screens stacked the player's chosen speed returns; otherwise the top screen's
		/// ShowTimeScale applies.
		/// </summary>
		public void SetSafePlayerChoice() {
			//If no interface show that of this interface with its time scale
			if(Interface.Instance.Stack.Count == 0) {
				SetTimeAsPlayerChoice();
			}
			//Else show the the interface time scale of the closed screen
			else {
				InterfaceScreen interfaceScreen = Interface.Instance.Stack.Peek();
				SetTimeScale(interfaceScreen.ShowTimeScale);
			}
		}
		
		public void SetTimeAsPlayerChoice() {
			SetTimeScale(PlayerSpeedChoice);
		}
		
		public void SetPlayerChoice(TimeScale timeScale) {
			PlayerSpeedChoice = timeScale;
		}

		/// <summary>
		/// Player input path, ignored while CanPlayerChangeTimeScale is false, whereas SetTimeScale
		/// always applies.
		/// </summary>
		public void SetTimeScaleInput(TimeScale timeScale) {
			if(CanPlayerChangeTimeScale) {
				SetTimeScale(timeScale);
			}
		}
		
		/// <summary>
		/// A scale other than Paused, Normal or Fast keeps the old TimeFactor but still updates
		/// TimeScale and raises the event.
		/// </summary>
		public void SetTimeScale(TimeScale timeScale) {
			//If not set do nothing
			if (timeScale == TimeScale.NotSet)
				return;

			//Inherit player choice
			if(timeScale == TimeScale.InheritPlayerChoice) {
				timeScale = PlayerSpeedChoice;
			}

			//If we are already on it don't do anything
			if(timeScale == TimeScale) {
				return;
			}

			//Set
			LastTimeScale = TimeScale;
			TimeScale = timeScale;

			//Time itself
			if(timeScale == TimeScale.Paused) {
				TimeFactor = 0;
			}
			else if(timeScale == TimeScale.Normal) {
				TimeFactor = NormalTimeFactor;
			}
			else if(timeScale == TimeScale.Fast) {
				TimeFactor = FastTimeFactor;
			}
			OnTimeScaleChange.Invoke(TimeScale);
		}

		/// <summary>
		/// Moves the cursor along with the clock, so the jump raises no day or month ticks.
		/// </summary>
		public void SetDateTime(DateTime dateTime) {
			DateTime = dateTime;
			LastUpdateDateTime = dateTime;
			OnTimeSet.Invoke();
		}

		/// <summary>
		/// E.g. 2.5 days from 20:00 raises two ticks for the whole days, then a third because the
		/// half day crosses midnight.
		/// </summary>
		public void AddDays(float days) {
			if (days <= 0)
				return;

			DateTime previousDate = DateTime;
			for(int i=0; i<Mathf.FloorToInt(days); i++) {
				DateTime = DateTime.AddDays(1);
				OnDayTick.Invoke();
				if(Date.Month != previousDate.Month) {
					OnMonthTick.Invoke();
					previousDate = Date;
				}
			}

			// Only the fractional part remains here; it ticks once more only if it changes the
			// calendar day.
			float fract = days - Mathf.FloorToInt(days);
			previousDate = Date;
			DateTime = DateTime.AddDays(fract);
			if(Date.Day != previousDate.Day)
				OnDayTick.Invoke();
			// Syncs the cursor so the next Update does not tick these days again.
			LastUpdateDateTime = DateTime;
		}
	}
}
