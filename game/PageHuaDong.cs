/*
 * Pages through the child panels of this transform by mouse swipe or arrow. Update records where
 * the button went down. On release, it compares the drag distance with l and uses the horizontal
 * sign to pick a direction. Left and Right slide the current child out and the next or previous
 * child in, using 0.3-second DOTween moves and fades, and change nowPage. After each attempt, the
 * page indicator (dots or text) and both arrows are refreshed. OnEnable moves to the page holding
 * the LevelManager's current level, at five levels per page.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using DG.Tweening;
public class PageHuaDong : MonoBehaviour
{
    public enum IndexGameObjectType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 点
        /// </summary>
        Spot,
        /// <summary>
        /// 文字
        /// </summary>
        Text,
    }

    /// <summary>
    /// Index of the visible child. Left and Right keep it between 0 and pageSize-1.
    /// </summary>
    public int nowPage = 0;

    /// <summary>
    /// Minimum screen distance in pixels between press and release for a release to count as a
    /// swipe.
    /// </summary>
    public float l;

    //若存在页面的索引的话，使用此设置
    public Transform IndexGameObject = null;

    public IndexGameObjectType indexGameObjectType;

    /// <summary>
    /// Page count. The child count of this transform must be at least this, because Left indexes
    /// children up to pageSize-1.
    /// </summary>
    public int pageSize;

    public GameObject LeftArrow;

    public GameObject RightArrow;

    public GameObject SetPanel;
    
    public GameObject AboutPanel;
    
    public GameObject StartPanel;
    
    public GameObject EndPanel;

    public GameObject ItemPanel;

    /// <summary>
    /// Page label template. Every * in its text is replaced by the one-based page number.
    /// </summary>
    public MultiLanguageText page;

    public Camera UICamera;

    [Inject] GameLanguageManager _glm;
    [Inject] LevelManager _lm;

    Vector2 pos1;

    private void OnEnable()
    {

        if (_lm.nowlevel != 0)
        {
            // Five levels per page: levels 1–5 give page 0 and 6–10 give page 1. For example,
            // level 12 gives (12-1)/5 = 2.
            int newpage = (_lm.nowlevel - 1) / 5;
            Debug.Log($"now page : {nowPage}");
            // Only a difference of exactly one page is applied. A gap of two or more pages leaves
            // nowPage unchanged. Left moves forward (+1) and Right moves back (-1).
            switch (newpage - nowPage)
            {
                case 1:
                    Left();
                    break;
                case -1:
                    Right();
                    break;
                default:
                    break;
            }
        }
        // Passing true refreshes the indicator without a shake and sets the arrows to match
        // nowPage.
        IndexGameObjectValueChange(true);
    
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pos1 = Input.mousePosition;
            // Returning here means a press and a release in the same frame are not read as a
            // swipe.
            return;
        }
        if (Input.GetMouseButtonUp(0))
        {
            // The distance counts both axes but only x decides direction. A long, mostly vertical
            // drag therefore still turns a page.
            if (Vector2.Distance(pos1, Input.mousePosition) > l)
            {
                if (Input.mousePosition.x > pos1.x)
                {
                    MoveAction(moveDirection: true);
                }
                else
                {
                    MoveAction(moveDirection: false);
                }
            }
        }
    }

    /// <summary>
    /// 左右滑动时调用的方法
    /// </summary>
    public void MoveAction(bool moveDirection)
    {
        // true (a swipe toward larger x) goes back a page through Right; false goes forward
        // through Left. At either end the move fails and the indicator is refreshed with false.
        if (moveDirection)
        {
            IndexGameObjectValueChange(Right());
        }
        else
        {
            IndexGameObjectValueChange(Left());
        }
    }

    /// <summary>
    /// 索引值改变时调用的方法
    /// </summary>
    /// <param name="isMoveSucceed">移动是否成功</param>
    private void IndexGameObjectValueChange(bool isMoveSucceed)
    {
        switch (indexGameObjectType)
        {
            case IndexGameObjectType.None:
                break;
            case IndexGameObjectType.Spot:
                SpotIndexMoveAction(isMoveSucceed);
                break;
            case IndexGameObjectType.Text:
                TextIndexMoveAction();
                break;
            default:
                break;
        }
        // Arrows are shown or hidden by page: page 0 hides the left arrow and page pageSize-1 the
        // right one, showing the other.
        if (nowPage == 0)
        {
            // With pageSize 1 this first branch wins, so the right arrow still shows.
            LeftArrow.SetActive(false);
            RightArrow.SetActive(true);
        }
        else if (nowPage == pageSize - 1)
        {
            LeftArrow.SetActive(true);
            RightArrow.SetActive(false);
        }
        else
        {
            LeftArrow.SetActive(true);
            RightArrow.SetActive(true);
        }
    }

    /// <summary>
    /// 小点索引移动时的行为
    /// </summary>
    /// <param name="isMoveSucceed">移动是否成功</param>
    private void SpotIndexMoveAction(bool isMoveSucceed)
    {
        // Moves child 3 of the indicator, the marker, over 0.3 s to the position of the indicator
        // child whose index equals nowPage.
        IndexGameObject.GetChild(3).DOMove(IndexGameObject.GetChild(nowPage).position, .3f);
        if (!isMoveSucceed)
        {
            // After a failed move at either end, the marker also shakes to show the swipe went
            // nowhere.
            IndexGameObject.GetChild(3).DOShakePosition(.3f, 2, 20);
        }
    }

    /// <summary>
    /// 文字索引移动时的行为
    /// </summary>
    private void TextIndexMoveAction()
    {
        // Child 0 of the indicator must hold a UI Text. For example, with nowPage 1 a template
        // "Page *" becomes "Page 2".
        IndexGameObject.GetChild(0).GetComponent<Text>().text = page.Text.Replace("*", (nowPage + 1).ToString());
    }

    private bool Left()
    {
        if (nowPage<pageSize-1)
        {
            // The outgoing page slides to local x -640 and fades out, but it stays active.
            transform.GetChild(nowPage).DOLocalMoveX(-640, .3f);
            transform.GetChild(nowPage).GetComponent<CanvasGroup>().DOFade(0, .3f);
            nowPage++;
            transform.GetChild(nowPage).gameObject.SetActive(true);
            // Zero-duration tweens set the incoming page transparent and at x 640 before the
            // 0.3-second slide to 0 and fade-in, so it enters from the right.
            transform.GetChild(nowPage).GetComponent<CanvasGroup>().DOFade(0, 0);
            transform.GetChild(nowPage).DOLocalMoveX(640, 0);
            transform.GetChild(nowPage).DOLocalMoveX(0, .3f);
            transform.GetChild(nowPage).GetComponent<CanvasGroup>().DOFade(1, .3f);
            return true;
        }
        // At the last page no page changes. A zero-length move snaps the current page to x 0, and
        // false is returned so the indicator can react.
        transform.GetChild(nowPage).DOLocalMoveX(0, 0);
        return false;
    }

    private bool Right()
    {
        if (nowPage > 0)
        {
            // Mirrors Left: the current page leaves toward x 640 and the previous page enters from
            // -640.
            transform.GetChild(nowPage).DOLocalMoveX(640, .3f);
            transform.GetChild(nowPage).GetComponent<CanvasGroup>().DOFade(0, .3f);
            nowPage--;
            transform.GetChild(nowPage).gameObject.SetActive(true);
            transform.GetChild(nowPage).GetComponent<CanvasGroup>().DOFade(0, 0);
            transform.GetChild(nowPage).DOLocalMoveX(-640, 0);
            transform.GetChild(nowPage).DOLocalMoveX(0, .3f);
            transform.GetChild(nowPage).GetComponent<CanvasGroup>().DOFade(1, .3f);
            return true;
        }
        transform.GetChild(nowPage).DOLocalMoveX(0, 0);
        return false;
    }
}
