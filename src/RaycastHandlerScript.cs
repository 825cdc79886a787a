using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// between cardscript events and the game
public class RaycastHandlerScript : MonoBehaviour
{
    /// <summary>
    /// The custom accessors also attach handlers straight onto cards tracked at subscription time;
    /// later cards reach subscribers through the forwarding methods.
    /// </summary>
    private event EventHandler<CardScript> _onEnter;
    public event EventHandler<CardScript> OnEnter
    {
        add
        {
            _onEnter += value;
            foreach (var t in tracked)
            {
                t.pointerEnter += (c) => value(this, c);
            }
        }
        remove
        {
            _onEnter -= value;
            foreach (var t in tracked)
            {
                // A new lambda never equals the one added, so this removal detaches nothing from
                // the cards.
                t.pointerEnter -= (c) => value(this, c);
            }
        }
    }

    private event EventHandler<CardScript> _onExit;
    public event EventHandler<CardScript> OnExit
    {
        add
        {
            _onExit += value;
            foreach (var t in tracked)
            {
                t.pointerExit += (c) => value(this, c);
            }
        }
        remove
        {
            _onExit -= value;
            foreach (var t in tracked)
            {
                t.pointerExit -= (c) => value(this, c);
            }
        }
    }

    private event EventHandler<CardScript> _onClick;
    public event EventHandler<CardScript> OnClick
    {
        add
        {
            _onClick += value;
            foreach (var t in tracked)
            {
                t.pointerClick += (c) => value(this, c);
            }
        }
        remove
        {
            _onClick -= value;
            foreach (var t in tracked)
            {
                t.pointerClick -= (c) => value(this, c);
            }
        }
    }


    HashSet<CardScript> tracked = new HashSet<CardScript>();

    /// <summary>
    /// Tracking a card twice adds the forwarding handlers again, so its events would fire twice.
    /// </summary>
    public void Track(CardScript card)
    {
        tracked.Add(card);
        // New cards take the current interactable state.
        card.Interactable = CardsInteractable;
        card.pointerClick += OnClickMethod;
        card.pointerEnter += OnEnterMethod;
        card.pointerExit += OnExitMethod;
    }

    bool _cardsInterable = true;
    public bool CardsInteractable
    { 
        get { return _cardsInterable; } 
        set
        {
            _cardsInterable = value;
            foreach(var t in tracked)
            {
                t.Interactable = value;
            }
        }
    }

    private void OnClickMethod(CardScript c)
    {
        _onClick?.Invoke(this, c);
    }

    private void OnEnterMethod(CardScript c)
    {
        _onEnter?.Invoke(this, c);
    }

    private void OnExitMethod(CardScript c)
    {
        _onExit?.Invoke(this, c);
    }

    public void UnTrack(CardScript card)
    {
        tracked.Remove(card);
        // An untracked card is always left interactable, whatever CardsInteractable is.
        card.Interactable = true;
        card.pointerClick -= OnClickMethod;
        card.pointerEnter -= OnEnterMethod;
        card.pointerExit -= OnExitMethod;
    }
}
