/*
 * Loads a chosen scene when ToScene is called, after stopping every DOTween tween and running the
 * beforeOnClick hook.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(BoxCollider2D))]
public class ClickToScene : MonoBehaviour
{
    public String scene = "ExampleScene";
    public Action beforeOnClick = () => {};

    public void ToScene()
    {
        DOTween.KillAll(false);
        beforeOnClick();
        SceneManager.LoadScene(scene);
    }
}
