/*
 * Runs a garrison party's campaign AI as a small state machine: each ThinkBehavior call reads
 * currentMode, issues one move order and sets aggressiveness. Patrol cycles through the home town
 * and its bound villages using a pair of unvisited and visited lists, and switches to Defend when
 * one of those settlements is raided or besieged. Patrol, Defend and Escort hand over to Hold
 * while the player's party targets this one. Hold then restores the mode saved in previousMode,
 * and Escort falls back to Return once the escorted party is no longer active.
 */
using ImprovedGarrisons.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.Localization;

namespace ImprovedGarrisons.Parties {
	public class MobileGarrison {
		public enum Mode
		{
			Patrol,
			Defend,
			Return,
			Escort,
			Hold
		}

		private readonly MobileParty mobileParty;
		/// <summary>
		/// Snapshot of the home settlement plus its bound villages, used to detect raids and sieges
		/// and to notice when the set of bound villages changes size.
		/// </summary>
		private List<Settlement> listOfBoundSettlements;
		private Settlement settlementTarget;
		private MobileParty currentTarget;
		public Hero ownerHero { get; }
		public Settlement homeSettlement { get; set; }
		public Mode currentMode { get; set; } = Mode.Patrol;
		private Mode previousMode { get; set; }
		/// <summary>
		/// Item1 holds settlements not yet patrolled this cycle and Item2 those already patrolled;
		/// the two lists swap roles when Item1 runs out.
		/// </summary>
		private Tuple<List<Settlement>, List<Settlement>> _listOfPatrolSettlements;
		public int hourCounter = 0;
		public bool RethinkNextHour { get; set; }
		public MobileGarrison(MobileParty party, Settlement home)
		{
			mobileParty = party;
			ownerHero = party.Party.Owner;
			// Reads the party's own HomeSettlement, not the home parameter, which is only stored
			// afterwards.
			InitializePatrolSettlements();
			this.homeSettlement = home;
			mobileParty.MemberRoster.UpdateVersion();
		}
		private void InitializePatrolSettlements()
		{
			var listOfUnvisitedSettlements = new List<Settlement>();
			var listOfVisitedSettlements = new List<Settlement>();
			foreach (Village v in mobileParty.HomeSettlement.BoundVillages)
			{
				listOfUnvisitedSettlements.Add(v.Settlement);
			}
			// The town goes last, so with villages V1 and V2 the order is [V1, V2, Town].
			listOfUnvisitedSettlements.Add(mobileParty.HomeSettlement);
			listOfBoundSettlements = new List<Settlement>(listOfUnvisitedSettlements);
			_listOfPatrolSettlements = new Tuple<List<Settlement>, List<Settlement>>(listOfUnvisitedSettlements, listOfVisitedSettlements);
		}
		public void ThinkBehavior()
		{
			try
			{
				switch (currentMode)
				{
					case Mode.Return:
						if (mobileParty != null && mobileParty.HomeSettlement != null)
						{
							mobileParty.SetMoveGoToSettlement(mobileParty.HomeSettlement);
							mobileParty.Aggressiveness = 0f;
						}
						break;
					case Mode.Patrol:
						// The patrol order is picked only when the AI hour counter is a multiple
						// of 16 and RethinkNextHour is false; this method only sets the flag, so
						// another pick waits until the flag is cleared elsewhere.
						mobileParty.Ai.SetDoNotMakeNewDecisions(false);
						mobileParty.Aggressiveness = 0.9f;
						if (mobileParty.Ai.HourCounter % 16 == 0 && !RethinkNextHour)
						{
							if (_listOfPatrolSettlements != null)
							{
								RethinkNextHour = true;
								if (_listOfPatrolSettlements.Item1.Count > 0)
								{
									// With [V1, V2, Town] unvisited, the first pick sends the
									// party to V1 and leaves [V2, Town] unvisited and [V1]
									// visited.
									Settlement settlement = _listOfPatrolSettlements.Item1.First();
									mobileParty.SetMovePatrolAroundSettlement(settlement);
									settlementTarget = settlement; // place our settlement here at the first instance
									_listOfPatrolSettlements.Item1.Remove(settlement);
									if (!_listOfPatrolSettlements.Item2.Contains(settlement)) _listOfPatrolSettlements.Item2.Add(settlement);
								}
								else
								{
									// On the pick after all three are visited, no move is issued;
									// [V1, V2, Town] becomes the unvisited list and a fresh empty
									// list starts the visited set.
									var swap = _listOfPatrolSettlements.Item2;
									_listOfPatrolSettlements = new Tuple<List<Settlement>, List<Settlement>>(swap, new List<Settlement>());
								}
							}
						}
						else
						{
							if (settlementTarget != null)
							{
								mobileParty.SetMovePatrolAroundSettlement(settlementTarget);
							}
						}
						// StopIfPlayerTarget runs after the defend check, so if both apply, Defend
						// is what gets saved as previousMode.
						CheckIfPrisonersIsAboveThreshold();
						SetDefenseModeIfASettlementIsUnderAttack();
						StopIfPlayerTarget();
						break;
					case Mode.Defend:
						mobileParty.Ai.SetDoNotMakeNewDecisions(false);
						if (settlementTarget.IsUnderRaid || settlementTarget.IsUnderSiege)
						{
							mobileParty.SetMoveDefendSettlement(settlementTarget);
							mobileParty.Aggressiveness = 0.5f;
							// hourCounter is reset while the siege or raid lasts; once it ends
							// with hourCounter still 0, the chase branch is skipped and the party
							// returns to Patrol.
							hourCounter = 0;
							if (mobileParty.AiBehaviorObject != null)
							{
								// Remembers whatever party the AI is currently acting on, so it
								// can be chased after the siege or raid lifts.
								currentTarget = mobileParty.AiBehaviorObject.MobileParty;
							}
							StopIfPlayerTarget();
						}
						else
						{
							if (currentTarget != null && hourCounter % 6 != 0)
							{
								mobileParty.Aggressiveness = 0.9f;
								mobileParty.SetMoveEngageParty(currentTarget);
							}
							else
							{
								currentMode = Mode.Patrol;
								mobileParty.Aggressiveness = 0.9f;
							}
						}
						break;
					case Mode.Escort:
						mobileParty.SetMoveEscortParty(currentTarget);
						// Locks the game AI so it keeps following the escorted party instead of
						// picking its own goals.
						mobileParty.Ai.SetDoNotMakeNewDecisions(true);
						mobileParty.Aggressiveness = 0.9f;
						SiegeEvent siegeEvent = currentTarget.SiegeEvent;
						if (siegeEvent != null)
						{
							siegeEvent.BesiegerCamp.AddSiegeParty(mobileParty);
						}
						if (!currentTarget.IsActive && currentTarget.IsLordParty)
						{
							if (currentTarget.AiBehaviorObject != null)
							{
								MobileParty partyToEngage = currentTarget.AiBehaviorObject.MobileParty;
								mobileParty.SetMoveEngageParty(partyToEngage);
								mobileParty.Ai.SetDoNotMakeNewDecisions(false);
							}
						}
						else if (!currentTarget.IsActive)
						{
							// Once the escorted party is inactive, the party goes home, unless it
							// was a lord party whose AI target was known, in which case that
							// target is engaged.
							SetReturnMode();
							mobileParty.Ai.SetDoNotMakeNewDecisions(false);
						}
						StopIfPlayerTarget();
						break;
					case Mode.Hold:
						mobileParty.Ai.SetDoNotMakeNewDecisions(false);
						if (Hero.MainHero.PartyBelongedTo != null)
						{
							MobileParty partyToCheckForMe = Hero.MainHero.PartyBelongedTo.TargetParty;
							if (partyToCheckForMe != null && partyToCheckForMe == mobileParty)
							{
								mobileParty.SetMoveModeHold();
							}
							else
							{
								currentMode = previousMode;
							}
						}
						else
						{
							currentMode = previousMode;
						}
						break;
				}

				// Applied after every mode, so any order that points at a caravan is made
				// non-aggressive.
				if (mobileParty.AiBehaviorObject != null && mobileParty.AiBehaviorObject.MobileParty != null && mobileParty.AiBehaviorObject.MobileParty.IsCaravan)
				{
					mobileParty.Aggressiveness = 0;
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged and not rethrown, so a failing call does not reach the
				// caller, although mode changes made before the failure remain.
				ConfigManager.Instance.WriteErrorLogEntry("Could not execute Ai behavior. Exception: " + ex);
			}
		}
		private void SetDefenseModeIfASettlementIsUnderAttack()
		{
			Settlement settlement = IsASettlementBesieged();
			if (settlement != null)
			{
				currentMode = Mode.Defend;
				settlementTarget = settlement;
				mobileParty.Aggressiveness = 0f;
			}
		}
		private void CheckIfPrisonersIsAboveThreshold()
		{
			if (mobileParty.PrisonRoster != null)
			{
				int limit = mobileParty.Party.PrisonerSizeLimit;
				int currentPrisonerAmount = mobileParty.PrisonRoster.TotalManCount;
				// For example, 25 prisoners against a limit of 20 kills 5 at random.
				int amountToRemove = currentPrisonerAmount - limit;
				if (amountToRemove > 0)
				{
					mobileParty.PrisonRoster.KillNumberOfMenRandomly(amountToRemove, false);
				}
			}
		}
		private void StopIfPlayerTarget()
		{
			if (Hero.MainHero.PartyBelongedTo != null)
			{
				MobileParty partyToCheckForMe = Hero.MainHero.PartyBelongedTo.TargetParty;
				if (partyToCheckForMe != null && partyToCheckForMe == mobileParty)
				{
					// Only Patrol, Defend and Escort call this, so previousMode never becomes
					// Hold.
					previousMode = currentMode;
					currentMode = Mode.Hold;
				}
			}
		}
		public void SetPatrolMode()
		{
			currentMode = Mode.Patrol;
		}
		public void SetReturnMode()
		{
			currentMode = Mode.Return;
		}
		public void SetEscortMode(MobileParty partyToEscort)
		{
			if (partyToEscort != null)
			{
				currentTarget = partyToEscort;
				currentMode = Mode.Escort;
			}
		}
		public MobileParty getMobileParty()
		{
			return mobileParty;
		}
		/// <summary>
		/// Linear scan of every map party, skipping caravans, villagers, bandits and itself;
		/// returns the nearest party at war with this party's faction, or null if there is none.
		/// </summary>
		private MobileParty GetNearestHostileParty()
		{
			float range = float.MaxValue;
			MobileParty target = null;
			foreach (MobileParty party in Campaign.Current.MobileParties)
			{
				if (!party.IsCaravan && !party.IsVillager && party != mobileParty && !party.IsBandit)
				{
					float distance = Campaign.Current.Models.MapDistanceModel.GetDistance(mobileParty, party);
					bool isEnemy = party.MapFaction.IsAtWarWith(mobileParty.MapFaction);
					if (isEnemy && distance < range)
					{
						range = distance;
						target = party;
					}
				}
			}
			return target;
		}
		private Settlement IsASettlementBesieged()
		{
			int villageBindingCount = mobileParty.HomeSettlement.BoundVillages.Count + 1;
			// If the number of bound villages has changed, the lists are rebuilt instead of
			// checked, which also restarts the patrol cycle, and no attack is reported on that
			// call.
			if (listOfBoundSettlements.Count == villageBindingCount)
			{
				foreach (Settlement settlement in listOfBoundSettlements)
				{
					if (settlement.IsUnderRaid || settlement.IsUnderSiege)
					{
						return settlement;
					}
				}
			}
			else
			{
				InitializePatrolSettlements();
			}
			return null;
		}
	}
}
