/*
 * Five integer settings with public setters and no validation, each defaulting to zero.
 */
using UnityEngine;

namespace IapExtension
{
	public sealed class GameConfig
	{
		public int StartingGem { get; set; }

		public int GemsPerRound { get; set; }

		public int ScoresForBonus { get; set; }

		public int GemsPerBonus { get; set; }

		public int ThemeProlongDays { get; set; }
	}
}
