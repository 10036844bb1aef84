/*
 * Holds one vocabulary word and tracks progress through its kana. The string-array constructor
 * fills the fields from seven entries and turns the kana-chunk entry into IDs one character at a
 * time; offset then walks those IDs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WordData
{
	public int offset;

    public string  Romaji;
    public string  English;
    public string  Kana;
    public List<int>    KanaChunks;
    public string  Kanji;
    public bool    Hiragana;
    public WordGroup MyWordGroup;
    
    public enum WordGroup
    {
    	Base,
    	Rokurokubi,
    	Ninja,
    }
 
    public WordData()
    {
 
    }
	
	public WordData(string[] wordChunks)
	{
		this.Romaji  = wordChunks[0];
        // Entries are read by position: 0 romaji, 1 kana, 2 kanji, 3 kana chunks, 4 English, 5
        // group, 6 hiragana flag.
        this.English = wordChunks[4];
        this.Kana    = wordChunks[1];
        this.Kanji   = wordChunks[2];
        this.KanaChunks = new List<int>();
        for( int i = 0; i < wordChunks[3].Length; i++)
        {
        	string letter = wordChunks[3].Substring(i,1);
        	int kanaID = GlobalJapanese.kanaDict[letter];
        	KanaChunks.Add(kanaID);
        }
        this.Hiragana = wordChunks[6].Equals("1");
        
        
        //group
        switch(wordChunks[5])
        {
        	// A group name outside these three cases leaves MyWordGroup at Base, the enum's
        	// default.
        	case "Base":
        		MyWordGroup = WordGroup.Base;
        		break;
        	case "Ninja":
        		MyWordGroup = WordGroup.Ninja;
        		break;
        	case "Rokurokubi":
        		MyWordGroup = WordGroup.Rokurokubi;
        		break;
        }
	}

    public int TargetKanaID
    {
    	// Valid only while AllMatched is false; with three IDs, three GoToNext calls make
    	// AllMatched true.
    	get{ return KanaChunks[offset]; }
    }
    
    public bool AllMatched
    {
    	get{ return offset == KanaChunks.Count; }
    }

    public void GoToNext()
    {
    	offset++;
    }

    public void Reset()
    {
        offset = 0;
    }
}
