/*
 * Loops a half-second punch-scale tween on the transform without end (iterations -1), completing
 * it when disabled and restarting it when enabled again.
 */
using UnityEngine;

public class PunchScale : MonoBehaviour {

    public Vector3 scale;

    GoTween tween;

    void Start()
    {
        GoTweenConfig punch = new GoTweenConfig();
        punch.scale(scale);
        punch.setIterations(-1);
        punch.easeType = GoEaseType.Punch;
        punch.loopType = GoLoopType.RestartFromBeginning;

        tween = Go.to(transform, 0.5f, punch);
        tween.play();
    }

    void OnDisable()
    {
        tween.complete();
    }
    
    void OnEnable()
    {
        // The tween is null on the first enable, because OnEnable runs before Start creates it.
        if (tween != null)
            tween.restart();
    }
}
