using System;
using System.Collections.Generic;

namespace SpaceChem {
	internal static class StoryEntries {
		public static readonly Dictionary<StoryEntryType, Func<CutScene>> NameToStoryEntry = new Dictionary<StoryEntryType, Func<CutScene>>() {
			{StoryEntryType.Primer, () => CutScene.Load(EncryptedStrings.Get(-1098801596))},
			{StoryEntryType.IntroducingSymbols, () => CutScene.Load(EncryptedStrings.Get(-1098801580))},
			{StoryEntryType.IntroGuiBasics, () => CutScene.Load(EncryptedStrings.Get(-1098802780))},
			{StoryEntryType.IntroParts, () => CutScene.Load(EncryptedStrings.Get(-1098802764))},
			{StoryEntryType.ParticlesIn, () => CutScene.Load(EncryptedStrings.Get(-1098802812))},
			{StoryEntryType.Pause, () => CutScene.Load(EncryptedStrings.Get(-1098802796))},
			{StoryEntryType.HighSimulationSpeed, () => CutScene.Load(EncryptedStrings.Get(-1098802715))},
			{StoryEntryType.LargerPuzzleSpaces, () => CutScene.Load(EncryptedStrings.Get(-1098802710))},
			{StoryEntryType.Transformation, () => CutScene.Load(EncryptedStrings.Get(-1098802693))},
			{StoryEntryType.Dual, () => CutScene.Load(EncryptedStrings.Get(-1098802744))},
			{StoryEntryType.LeftRight, () => CutScene.Load(EncryptedStrings.Get(-1098802727))},
			{StoryEntryType.AndTricks, () => CutScene.Load(EncryptedStrings.Get(-1098802898))},
			{StoryEntryType.IfWorks, () => CutScene.Load(EncryptedStrings.Get(-1098802881))},
			{StoryEntryType.Collision, () => CutScene.Load(EncryptedStrings.Get(-1098802932))},
			{StoryEntryType.Modulo, () => CutScene.Load(EncryptedStrings.Get(-1098802915))},
			{StoryEntryType.IfReallyWorks, () => CutScene.Load(EncryptedStrings.Get(-1098802833))},
			{StoryEntryType.GreaterThan, () => CutScene.Load(EncryptedStrings.Get(-1098802879))},
			{StoryEntryType.Swap, () => CutScene.Load(EncryptedStrings.Get(-1098802852))},
			{StoryEntryType.EndResult, () => CutScene.Load(EncryptedStrings.Get(-1098803030))},
			{StoryEntryType.Randomizers, () => CutScene.Load(EncryptedStrings.Get(-1098803066))},
			{StoryEntryType.NavigatingSpace, () => CutScene.Load(EncryptedStrings.Get(-1098803043))},
			{StoryEntryType.Labels, () => CutScene.Load(EncryptedStrings.Get(-1098802961))},
			{StoryEntryType.Sas, () => CutScene.Load(EncryptedStrings.Get(-1098803003))},
			{StoryEntryType.Monuments, () => CutScene.Load(EncryptedStrings.Get(-1098802992))},
			{StoryEntryType.Mechanoids, () => CutScene.Load(EncryptedStrings.Get(-1098803159))},
			{StoryEntryType.FastForwardEnd, () => CutScene.Load(EncryptedStrings.Get(-1098803195))},
			{StoryEntryType.EarlyWarning, () => CutScene.Load(EncryptedStrings.Get(-1098803184))},
			{StoryEntryType.StealingPuzzles, () => CutScene.Load(EncryptedStrings.Get(-1098803092))},
			{StoryEntryType.Complete, () => CutScene.Load(EncryptedStrings.Get(-1098803080))},
			{StoryEntryType.Screenshot, () => CutScene.Load(EncryptedStrings.Get(-1098803114))},
			{StoryEntryType.Screenshot2, () => CutScene.Load(EncryptedStrings.Get(-1098802260))},
			{StoryEntryType.ScreenshotTagTutorial, () => CutScene.Load(EncryptedStrings.Get(-1098802248))},
			{StoryEntryType.EndGameTag, () => CutScene.Load(EncryptedStrings.Get(-1098802282))},
			{StoryEntryType.ExtraEntry1, () => CutScene.Load(EncryptedStrings.Get(-1098802193))},
			{StoryEntryType.ExtraEntry2, () => CutScene.Load(EncryptedStrings.Get(-1098802184))},
			{StoryEntryType.ExtraEntry3, () => CutScene.Load(EncryptedStrings.Get(-1098802230))},
			{StoryEntryType.ExtraEntry4, () => CutScene.Load(EncryptedStrings.Get(-1098802393))},
			{StoryEntryType.ExtraEntry5, () => CutScene.Load(EncryptedStrings.Get(-1098802382))},
			{StoryEntryType.ExtraEntry6, () => CutScene.Load(EncryptedStrings.Get(-1098802424))},
		};
	}
}
