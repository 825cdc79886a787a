/*
 * Holds save data as three Unity-serialized lists and, through Prepare, builds name-keyed
 * dictionaries from them for direct lookup; read the Mapped fields only after Prepare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class GameSaveModel
{
    [SerializeField]
    public List<LevelSaveDto> Levels;
    [SerializeField]
    public List<KnowladgeSaveDto> CardKnowledge;
    [SerializeField]
    public List<KnowladgeSaveDto> CombinationKnowledge;
    
    public Dictionary<string, LevelSaveDto> LevelsMapped;
    public Dictionary<string, KnowladgeSaveDto> CardKnowladgeMapped;
    public Dictionary<string, KnowladgeSaveDto> CombinationKnowladgeMapped;

    [NonSerialized]
    public bool IsPrepared;

    public GameSaveModel()
    {
        // Starting with empty lists lets Prepare run on a new model and produce empty
        // dictionaries.
        Levels = new();
        CardKnowledge = new();
        CombinationKnowledge = new();
    }

    public void Prepare()
    {
        IsPrepared = true;
        // ToDictionary throws on a repeated name, so names must be unique within each list.
        LevelsMapped = Levels.ToDictionary(x => x.LevelName);
        CardKnowladgeMapped = CardKnowledge.ToDictionary(x => x.KnowladgeName);
        CombinationKnowladgeMapped = CombinationKnowledge.ToDictionary(x => x.KnowladgeName);
    }
}
