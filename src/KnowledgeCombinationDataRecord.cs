/*
 * Tracks how much of one combination's knowledge base has been revealed. Each Progress call counts
 * a cycle, and once the count reaches NextStepIn the record advances and returns an EffectResult
 * pointing to itself; otherwise it returns null.
 */
using Assets.FenviFen;
using System;
using System.Linq;

[Serializable]
public class KnowledgeCombinationDataRecord
{
    public CombinationData Key;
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
                // The wait is drawn from the entry just reached. For example, reaching an entry
                // with MinimalWait 2 and MaximalWait 5 gives 2, 3 or 4 cycles.
                NextStepIn = UnityEngine.Random.Range(Key.KnowladgeBase[Progression].MinimalWait, Key.KnowladgeBase[Progression].MaximalWait);
            }
            else
            {
                // At the last entry a final result is still returned, and int.MaxValue effectively
                // ends further steps.
                NextStepIn = int.MaxValue;
            }

            return new EffectResult()
            {
                Type = EffectResultType.ProgressCombinationKnowledgeBase,
                KnownCombination = this
            };
        }

        return null;
    }
}
