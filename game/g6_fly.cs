using UnityEngine;
using DG.Tweening;
public class g6_fly : MonoBehaviour
{
    public Sequence s;
    // Start is called before the first frame update
    void Start()
    {
       // Looping path: moves to x -94, flips, moves to x 801, flips back, repeats forever.
       s= DOTween.Sequence();
        s.Append(transform.DOLocalMoveX(-94, 1));
        s.Append(transform.DOScaleX(-1, 0.3f));
        s.Append(transform.DOLocalMoveX(801, 1));
        s.Append(transform.DOScaleX(1, 0.3f));
        s.SetLoops(-1);
    }
}
