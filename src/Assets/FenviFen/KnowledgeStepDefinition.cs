/*
 * One step of a card's knowledge base: the text to reveal, an inclusive wait range kept
 * non-negative in the inspector, and an optional alternative rune texture.
 */
using System;
using UnityEngine;

namespace Assets.FenviFen
{
    [Serializable]
    public class KnowledgeStepDefinition
    {
        [TextArea] public string Text = "TODO";
        [Min(0), Tooltip("Minimal (inclusive) wait time to reviel this knowladge step")] public int MinimalWait;

        [Min(0), Tooltip("Maximal (inclusive) wait time to reviel this knowladge step")]
        public int MaximalWait = 1;

        [SerializeField, Tooltip("Alternative rune texture for specified knowladge base level")]
        public Texture2D KnowladgeRuneTexture;
    }
}
