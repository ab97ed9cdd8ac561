/*
 * Pans gameRoot with DOTween between three pages: page 0 at x=bjz, page 1 at 0 and page 2 at -bjz.
 * Only the arrow buttons that lead to a valid page are shown. MoveGame() tweens to nowMoveIndex
 * over speed seconds, then calls CheckCompletion on that page's NodeController in nc when one is
 * set. MoveGame(i,t) jumps to page i with its own duration and skips nc. onMove blocks MoveBtn
 * while a tween runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMoveCon : MonoBehaviour
{
    public Transform gameRoot;
    float speed = 0.4f;
    public float bjz;
    public float v;
    bool onMove;
    public int nowMoveIndex=1;
    public GameObject rightBtn;
    public GameObject leftBtn;
    public NodeController[] nc;
    // Start is called before the first frame update
    void Start()
    {
        
        v = 0;
        // Overrides any inspector value of bjz with 640 before the first move to page 1.
        bjz = 640;

        MoveGame();

    }
    public void MoveBtn(int i)
    {
        // Presses are also ignored while BagCon does not allow moving.
        if (onMove || !BagCon.instance.ismove) return;

        SoundController.instance.PlaySoundEffect(SoundController.instance.acs[0], false, 1);
        // The sound plays even when the step is refused; for example, page 2 with i=1 gives 3 and
        // stays put.
        if (nowMoveIndex + i >= 0 && nowMoveIndex + i <= 2)
        {
            nowMoveIndex = nowMoveIndex + i;

            MoveGame();

        }

    }

    public void MoveGame()
    {

        switch (nowMoveIndex)
        {
            case 0:
                onMove = true;
                // onMove clears only in the tween's completion callback.
                gameRoot.DOLocalMoveX(bjz, speed).OnComplete(() => { onMove = false; });
                
                    leftBtn.SetActive(false);
                    rightBtn.SetActive(true);

                break;
            case 1:
                onMove = true;

                gameRoot.DOLocalMoveX(0, speed).OnComplete(() => { onMove = false; });
                leftBtn.SetActive(true);
                    rightBtn.SetActive(true);
                break;

            case 2:
                onMove = true;
                gameRoot.DOLocalMoveX(- bjz, speed).OnComplete(() => { onMove = false; });
                leftBtn.SetActive(true);
                rightBtn.SetActive(false);
                break;
        }
        // nc is indexed by page, so it needs an entry for each page; null entries are skipped.
        if (nc[nowMoveIndex] != null)
        {
            nc[nowMoveIndex].CheckCompletion();
        }

    }

    /// <summary>
    /// Checks neither onMove nor BagCon.ismove, and triggers no nc entry.
    /// </summary>
    public void MoveGame(int i,float t)
    {
        switch (i)
        {
            case 0:
                onMove = true;
                gameRoot.DOLocalMoveX(bjz, t).OnComplete(() => { onMove = false; });

              
                    leftBtn.SetActive(false);
                    rightBtn.SetActive(true);

                
                break;
            case 1:
                onMove = true;

                gameRoot.DOLocalMoveX(0, t).OnComplete(() => { onMove = false; });
               
                leftBtn.SetActive(true);

                rightBtn.SetActive(true);

                    break;

            case 2:
                onMove = true;
                gameRoot.DOLocalMoveX(- bjz, t).OnComplete(() => { onMove = false; });
                leftBtn.SetActive(true);
                rightBtn.SetActive(false);
                break;
        }
        // Stored after the switch, so later MoveBtn steps start from page i.
        nowMoveIndex = i;

    }
}
