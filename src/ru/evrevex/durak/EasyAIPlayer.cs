/*
 * A computer player that answers two commands and reports each decision through the block's
 * PlayerResult: MOVE comes with an AttackStepBlock and BEAT with a DefenseStepBlock. An attack
 * opens with the first non-trump card in hand. After that it adds cards whose value is already on
 * the table until the controller's MaxCountCard is reached. The defense covers the first uncovered
 * attack card it can beat, or else takes.
 */
using System;
using UnityEngine;

namespace ru.evrevex.durak
{
	public class EasyAIPlayer : Player
	{
		public EasyAIPlayer(string name, int playerIndex, Deck hand) : base(name, playerIndex, hand)
		{
		}

		public override void Play(params object[] args)
		{
			// args[0] must be a string and args[1] the block type that matches it; any other
			// command only logs an error.
			string text = (string)args[0];
			string text2 = text;
			if (text2 != null)
			{
				if (!(text2 == "MOVE"))
				{
					if (!(text2 == "BEAT"))
					{
						Debug.LogError("Command not found!");
					}
					else
					{
						Beat((DefenseStepBlock)args[1]);
					}
				}
				else
				{
					Move((AttackStepBlock)args[1]);
				}
			}
			else
			{
				Debug.LogError("Command not found!");
			}
		}

		private void Move(AttackStepBlock parent)
		{
			// Once the table holds MaxCountCard cards, the player passes instead of adding
			// another.
			if (parent.Controller.tableCards.Count < parent.Controller.MaxCountCard)
			{
				if (parent.Controller.tableCards.Count == 0)
				{
					FirstMove(parent);
				}
				else
				{
					Throw(parent);
				}
			}
			else
			{
				parent.PlayerResult(new object[]
				{
					"PASS"
				});
			}
		}

		private void FirstMove(AttackStepBlock parent)
		{
			// Leads with the first card whose suit differs from the trump card's suit. When every
			// card is trump, it falls back to Hand[0].
			for (int i = 0; i < Hand.Count; i++)
			{
				if (Hand[i].SuitCard != parent.Controller.mainTrumpCard.SuitCard)
				{
					parent.PlayerResult(new object[]
					{
						"ATTACK",
						Hand[i]
					});
					return;
				}
			}
			parent.PlayerResult(new object[]
			{
				"ATTACK",
				Hand[0]
			});
		}

		private void Beat(DefenseStepBlock parent)
		{
			// Uncovered pairs are tried in table order, and the result is TAKE only when no hand
			// card can cover any of them.
			for (int i = 0; i < parent.Controller.tableCards.Count; i++)
			{
				if (parent.Controller.tableCards[i].defenseCard == null)
				{
					Card attackCard = parent.Controller.tableCards[i].attackCard;

					foreach (Card card in Hand)
					{
						// Hand cards are checked in hand order, so the first card that qualifies
						// is used rather than the lowest. It qualifies with the same suit and a
						// higher ValueInt, or as a trump against a non-trump.
						if (card.SuitCard == attackCard.SuitCard && card.ValueInt > attackCard.ValueInt)
						{
							parent.PlayerResult(new object[]
							{
								"BEAT",
								parent.Controller.tableCards[i].attackCard,
								card
							});
							return;
						}
						else if (card.IsTrumpCard && !attackCard.IsTrumpCard)
						{
							parent.PlayerResult(new object[]
							{
								"BEAT",
								parent.Controller.tableCards[i].attackCard,
								card
							});
							return;
						}
					}
				}
			}
			parent.PlayerResult(new object[]
			{
				"TAKE"
			});
		}

		private bool CheckPlayerBeatIt()
		{
			return true;
		}

		private void Take()
		{
		}

		private void Throw(AttackStepBlock parent)
		{
			// Adds the first hand card whose ValueCard equals the attack or defense card of any
			// pair, scanning the pairs in table order; otherwise it passes.
			foreach (TablePair tablePair in parent.Controller.tableCards)
			{
				foreach (Card card in Hand)
				{
					if (card.ValueCard == tablePair.attackCard.ValueCard || (tablePair.defenseCard != null && tablePair.defenseCard.ValueCard == card.ValueCard))
					{
						parent.PlayerResult(new object[]
						{
							"ATTACK",
							card
						});
						return;
					}
				}
			}
			parent.PlayerResult(new object[]
			{
				"PASS"
			});
		}

		private bool CheckTransferCard()
		{
			return false;
		}
	}
}
