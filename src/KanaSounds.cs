/*
 * Indexes the assigned clips by name at Start so GetSound can fetch one by kana key; a duplicate
 * clip name or an unknown key throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class KanaSounds : MonoBehaviour
{
    public AudioClip[] Sounds;
    private Dictionary<string, int> SoundDict;

    void Start()
    {
        SoundDict = new Dictionary<string, int>();
        for (int i = 0; i < (Sounds.Length); i++)
        {
            SoundDict.Add(Sounds[i].name, i);
        }
    }

	public AudioClip GetSound(string name)
    {
        return Sounds[SoundDict[name]];
    }
}
