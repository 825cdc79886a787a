/*
 * Declares a delegate type for handlers that take a single float value.
 */
using Assets.FenviFen;
using UnityEngine;

public delegate void EndSliderDragEventHandler(float val);
