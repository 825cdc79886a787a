/*
 * Tracks how much of one card's knowledge base has been revealed. Each Progress call counts a
 * cycle, and once the count reaches NextStepIn the record moves on and returns an EffectResult
 * pointing to itself; otherwise it returns null.
 */
using Assets.FenviFen;
using System;
using System.Linq;

[Serializable]
public class KnowledgeCardDataRecord
{
    public CardData Key;
    public int Progression = 0;
    public int NextStepIn = 0;
    public int CurrentCycles = 0;

    public string Text => Key.KnowladgeBase.Any()
        ? Key.KnowladgeBase[Progression].Text
        : "-";

    public EffectResult Progress()
    {
        CurrentCycles++;
        if (CurrentCycles >= NextStepIn)
        {
            if (Progression + 1 < Key.KnowladgeBase.Count)
            {
                Progression++;
                CurrentCycles = 0;
                if (Progression + 1 < Key.KnowladgeBase.Count)
                {
                    // The wait drawn here is for the step after the one just reached, taken from
                    // that entry's MinimalWait and MaximalWait (upper bound exclusive). When the
                    // new step is the last one, NextStepIn keeps its old value.
                    NextStepIn = UnityEngine.Random.Range(Key.KnowladgeBase[Progression + 1].MinimalWait, Key.KnowladgeBase[Progression + 1].MaximalWait);
                }
            }
            else
            {
                // At the last entry one more result is returned, then int.MaxValue effectively
                // stops further results.
                NextStepIn = int.MaxValue;
            }

            return new EffectResult()
            {
                Type = EffectResultType.ProgressCardKnowledgeBase,
                KnownCard = this
            };
        }

        return null;
    }
}
