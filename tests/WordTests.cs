/*
 * Checks the static word state in GlobalJapanese: each word's kana comes from KanaList, each
 * round's kana list matches the tile types and covers its words' chunks, and GetNextWord cycles
 * through the round's words. Test parallelisation is turned off because every test reads and
 * rebuilds this shared static state.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WordTests
{
	[Fact]
	public void EveryWordParsesIntoKanaOfTheList()
	{
		Assert.Equal(GlobalJapanese.KanaList.Length, GlobalJapanese.RomajiList.Length);
		for (int i = 0; i < GlobalJapanese.AllWordListLength; i++)
		{
			string kana = GlobalJapanese.GetGlobalKana(i);
			Assert.All(kana, c => Assert.Contains(c.ToString(), GlobalJapanese.KanaList));
		}
	}

	[Fact]
	public void RoundKanaAllLieOnTileColours()
	{
		for (int round = 0; round < 50; round++)
		{
			GlobalJapanese.BuildListOfWords();
			GlobalJapanese.ResetCurrWords();
			List<int> kana = GlobalJapanese.CurrentKanaList;
			Assert.Equal(Grid.sTileTypes, kana.Distinct().Count());
			Assert.Equal(Grid.sTileTypes, kana.Count);
			var words = new List<WordData>();
			WordData first = GlobalJapanese.GetNextWord();
			// The loop ends when GetNextWord returns the first object again, which is after one
			// full cycle, and the Count check lets the first pass run.
			for (WordData w = first; words.Count == 0 || w != first; w = GlobalJapanese.GetNextWord())
			{
				words.Add(w);
				Assert.All(w.KanaChunks, k => Assert.Contains(k, kana));
			}
			Assert.True(words.Count >= 2);
			Assert.Equal(GlobalJapanese.GetKana(0), words[0].Kana);
			Assert.Equal(GlobalJapanese.GetKana(1), words[1].Kana);
		}
	}

	[Fact]
	public void NextWordGoesRoundFromTheFirstAfterReset()
	{
		GlobalJapanese.BuildListOfWords();
		GlobalJapanese.ResetCurrWords();
		WordData first = GlobalJapanese.GetNextWord();
		first.GoToNext();
		// Once GoToNext has run on the first word, the next call yields the word at index 1.
		Assert.Equal(GlobalJapanese.GetKana(1), GlobalJapanese.GetNextWord().Kana);
		GlobalJapanese.ResetCurrWords();
		WordData again = GlobalJapanese.GetNextWord();
		Assert.Same(first, again);
		// The reset also brings the advanced offset back to 0.
		Assert.Equal(0, again.offset);
	}
}
