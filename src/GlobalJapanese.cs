using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The kana that the game teaches, the word list, and the words and kana of the current round.
/// </summary>
public static class GlobalJapanese
{
	public const string Version = "1.0";

	private const string Hiragana = "あいうえおかきくけこさしすせそたちつてとなにぬねのはひふへほまみむめもやゆよらりるれろわをん" +
		"がぎぐげござじずぜぞだぢづでどばびぶべぼぱぴぷぺぽっゃゅょ";
	private const string Katakana = "アイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワヲン" +
		"ガギグゲゴザジズゼゾダヂヅデドバビブベボパピプペポッャュョァィゥェォ";
	private const string HiraganaRomaji = "a i u e o ka ki ku ke ko sa shi su se so ta chi tsu te to na ni nu ne no " +
		"ha hi fu he ho ma mi mu me mo ya yu yo ra ri ru re ro wa wo n " +
		"ga gi gu ge go za ji zu ze zo da ji zu de do ba bi bu be bo pa pi pu pe po xtsu xya xyu xyo";
	private const string SmallKatakanaRomaji = " xa xi xu xe xo";

	/// <summary>
	/// One word a line: romaji, kana, kanji, kana chunks, English, group, hiragana flag.
	/// </summary>
	private static readonly string[] WordLines =
	{
		"neko,ねこ,猫,ねこ,cat,Base,1",
		"inu,いぬ,犬,いぬ,dog,Base,1",
		"yama,やま,山,やま,mountain,Base,1",
		"kawa,かわ,川,かわ,river,Base,1",
		"hana,はな,花,はな,flower,Base,1",
		"mizu,みず,水,みず,water,Base,1",
		"sora,そら,空,そら,sky,Base,1",
		"haha,はは,母,はは,mother,Base,1",
		"kokoro,こころ,心,こころ,heart,Base,1",
		"kyou,きょう,今日,きょう,today,Base,1",
		"ookii,おおきい,大きい,おおきい,big,Base,1",
		"kawaii,かわいい,可愛い,かわいい,cute,Base,1",
		"pan,パン,パン,パン,bread,Base,0",
		"tomato,トマト,トマト,トマト,tomato,Base,0",
		"kamera,カメラ,カメラ,カメラ,camera,Base,0",
		"sofa,ソファ,ソファ,ソファ,sofa,Base,0",
		"jamu,ジャム,ジャム,ジャム,jam,Base,0",
		"beddo,ベッド,ベッド,ベッド,bed,Base,0",
		"kokoa,ココア,ココア,ココア,cocoa,Base,0",
		"katana,かたな,刀,かたな,sword,Ninja,1",
		"kage,かげ,影,かげ,shadow,Ninja,1",
		"shinobi,しのび,忍び,しのび,stealth,Ninja,1",
		"kemuri,けむり,煙,けむり,smoke,Ninja,1",
		"yami,やみ,闇,やみ,darkness,Ninja,1",
		"kunai,クナイ,クナイ,クナイ,throwing knife,Ninja,0",
		"kubi,くび,首,くび,neck,Rokurokubi,1",
		"yoru,よる,夜,よる,night,Rokurokubi,1",
		"tsuki,つき,月,つき,moon,Rokurokubi,1",
		"obake,おばけ,お化け,おばけ,ghost,Rokurokubi,1",
		"nagai,ながい,長い,ながい,long,Rokurokubi,1",
	};

	public static string[] KanaList;
	public static string[] RomajiList;
	/// <summary>
	/// The sound clip of each kana is named by its romaji, so a hiragana and its katakana share it.
	/// </summary>
	public static string[] KanaKeyList;
	public static Dictionary<string, int> kanaDict = new Dictionary<string, int>();

	private static List<WordData> allWords = new List<WordData>();
	private static List<WordData> currWords = new List<WordData>();
	private static int currWordIndex;

	/// <summary>
	/// Tile background i shows the kana CurrentKanaList[i].
	/// </summary>
	public static List<int> CurrentKanaList = new List<int>();

	static GlobalJapanese()
	{
		string kana = Hiragana + Katakana;
		KanaList = new string[kana.Length];
		for (int i = 0; i < kana.Length; i++)
		{
			KanaList[i] = kana.Substring(i, 1);
			kanaDict[KanaList[i]] = i;
		}
		RomajiList = (HiraganaRomaji + " " + HiraganaRomaji + SmallKatakanaRomaji).Split(' ');
		KanaKeyList = RomajiList;

		// kanaDict is filled first, since each WordData looks its chunks up in it.
		for (int i = 0; i < WordLines.Length; i++)
		{
			allWords.Add(new WordData(WordLines[i].Split(',')));
		}
	}

	public static int AllWordListLength { get { return allWords.Count; } }
	public static string GetGlobalEnglish(int index) { return allWords[index].English; }
	public static string GetGlobalRomaji(int index) { return allWords[index].Romaji; }
	public static string GetGlobalKana(int index) { return allWords[index].Kana; }

	public static string GetEnglish(int index) { return currWords[index].English; }
	public static string GetRomaji(int index) { return currWords[index].Romaji; }
	public static string GetKana(int index) { return currWords[index].Kana; }

	/// <summary>
	/// Takes words in random order while all their kana still fit in the grid's tile colours, at
	/// least two, then tops the kana up with other random ones to one kana a colour.
	/// </summary>
	public static void BuildListOfWords()
	{
		List<WordData> shuffled = new List<WordData>(allWords);
		shuffled.Shuffle();

		currWords = new List<WordData>();
		CurrentKanaList = new List<int>();
		for (int i = 0; i < shuffled.Count; i++)
		{
			List<int> withWord = new List<int>(CurrentKanaList);
			foreach (int kanaID in shuffled[i].KanaChunks)
			{
				if (!withWord.Contains(kanaID))
				{
					withWord.Add(kanaID);
				}
			}
			if (withWord.Count <= Grid.sTileTypes)
			{
				currWords.Add(shuffled[i]);
				CurrentKanaList = withWord;
			}
			else if (currWords.Count >= 2)
			{
				break;
			}
		}

		while (CurrentKanaList.Count < Grid.sTileTypes)
		{
			int kanaID = Random.Range(0, KanaList.Length);
			if (!CurrentKanaList.Contains(kanaID))
			{
				CurrentKanaList.Add(kanaID);
			}
		}
		CurrentKanaList.Shuffle();
	}

	public static void ResetCurrWords()
	{
		currWordIndex = 0;
		for (int i = 0; i < currWords.Count; i++)
		{
			currWords[i].Reset();
		}
	}

	/// <summary>
	/// The round's words in turn, starting over after the last.
	/// </summary>
	public static WordData GetNextWord()
	{
		WordData word = currWords[currWordIndex];
		currWordIndex = (currWordIndex + 1) % currWords.Count;
		word.Reset();
		return word;
	}
}
