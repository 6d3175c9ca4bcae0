/*
 * Holds one region pair and its day counters: an entry countdown while potential, a day count
 * while active, and a cooldown countdown after ending. The counters advance only when
 * WarfareManager calls the tick methods. When a countdown reaches its length, the state calls
 * WarfareManager.Instance to move itself on.
 */
using System;
using Agenda.Regions;
using UnityEngine;

namespace Agenda.Warfare
{
	[Serializable]
	public class WarfareState
	{
		public Region Region1;
		public Region Region2;


		/// <summary>
		/// Days spent active; DayTick raises it, and it is compared with
		/// WarfareMinimumDurationDays.
		/// </summary>
		public int DaysDuration;

		bool isTickingPotential;
		int  daysPotential;
		int  daysPotentialCurrent;
		bool isTickingCooldown;
		int  daysCooldown;
		int  daysCooldownCurrent;

		public WarfareState( Region r1, Region r2 )
		{
			Region1 = r1;
			Region2 = r2;
			DaysDuration = 0;
		}

		/// <summary>
		/// Restore constructor: true restores an entry countdown and false a cooldown. daysPC is
		/// the countdown length and daysPCCurrent the days already counted.
		/// </summary>
		public WarfareState( Region r1, Region r2, bool isTickingPotentialOrCooldown, int daysPC, int daysPCCurrent, int daysDuration )
		{
			Region1 = r1;
			Region2 = r2;
			DaysDuration = daysDuration;

			if( isTickingPotentialOrCooldown )
			{
				isTickingPotential    = true;
				isTickingCooldown     = false;
				daysPotential         = daysPC;
				daysPotentialCurrent  = daysPCCurrent;
			}
			else
			{
				isTickingCooldown    = true;
				isTickingPotential   = false;
				daysCooldown         = daysPC;
				daysCooldownCurrent  = daysPCCurrent;
			}
		}

		public bool IsTickingPotential => isTickingPotential;
		public int DaysPotential => daysPotential;
		public int DaysPotentialCurrent => daysPotentialCurrent;

		public void StartTickingPotential( int days )
		{
			isTickingPotential    = true;
			daysPotential         = days;
			daysPotentialCurrent  = 0;
		}


		public void DayTick()
		{
			DaysDuration ++;
		}

		/// <summary>
		/// Counts one day. With a length of 45 the callback fires on the 45th call, and with a
		/// length of 0 on the first. The flag is cleared before the callback, so later ticks do
		/// nothing.
		/// </summary>
		public void TickPotential()
		{
			if( isTickingPotential )
			{
				daysPotentialCurrent ++;

				if( daysPotentialCurrent >= daysPotential )
				{
					isTickingPotential = false;
					WarfareManager.Instance.ReportPotentialWarfareEnded( this );
				}
			}
		}

		public void StartTickingCooldown( int days )
		{
			isTickingCooldown    = true;
			daysCooldown         = days;
			daysCooldownCurrent  = 0;
		}


		/// <summary>
		/// Works like TickPotential for the cooldown; the callback removes this state from
		/// CooldownWarfares.
		/// </summary>
		public void TickCooldown()
		{
			if( isTickingCooldown )
			{
				daysCooldownCurrent ++;

				if( daysCooldownCurrent >= daysCooldown )
				{
					isTickingCooldown = false;
					WarfareManager.Instance.RemoveWarfareCooldown( this );
				}
			}
		}
	}

}
