using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;

    /// <summary>
    /// Join starts the rotation with the move, so both run from 0 to 1 s. The scale then runs from
    /// 1 to 2 s, and Duration() returns 2. The X move inserted at 0 therefore spans the whole 2 s.
    /// The loops go forward, back, forward, back.
    /// </summary>
    void Start()
    {
        // Create the sequence and store it
        Sequence mySequence = DOTween.Sequence();
        // Add a movement tween at the beginning
        mySequence.Append(target.DOMoveY(2, 1));
        // Also adds a rotation, but starts before the previous tween ends
        mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        // Adds a Y scale tween after the previous ones
        mySequence.Append(target.DOScaleY(0.2f, 1));
        // Adds an X movement tween at the start that lasts as long as the whole Sequence
        mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());
        // Set the whole Sequence to loop 4 times back and forth (IMPORTANT: do this AFTER adding tweens, otherwise it will only loop the last one)
        mySequence.SetLoops(4, LoopType.Yoyo);
    }
}
