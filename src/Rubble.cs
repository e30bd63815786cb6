/*
 * Animates a falling piece of cut-off platform. It tints to the platform colour, shrinks and
 * sinks, then fades, and it destroys itself after one second.
 */
using UnityEngine;
using DG.Tweening;

public class Rubble : MonoBehaviour {
    public MeshRenderer meshRenderer;

    public void DoAction (Color toColor) {
        meshRenderer.material = new Material(meshRenderer.material);
        meshRenderer.material.DOColor(toColor, .5f);
        // The fade starts just after the 0.5 s colour tween ends and finishes at 0.951 s, before
        // the one-second destroy.
        meshRenderer.material.DOFade(0f, .45f).SetDelay(.501f);
        transform.DOScaleY(.5f, .5f).SetDelay(.25f);
        transform.DOLocalMoveY(-.5f, .5f).SetDelay(.25f);
        Destroy(gameObject, 1f);
    }

    /// <summary>
    /// Frees the material copy made in DoAction.
    /// </summary>
    void OnDestroy() {
        Destroy(meshRenderer.material);
    }
}
