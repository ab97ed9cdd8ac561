
/// <summary>
/// Tests two pagers: MoveCon's three-page map, moved by its buttons, ChangeGameMoveIndex and
/// CQAniMoveMap, and PageHuaDong's select pager, moved by swipes and MoveAction. Each case asserts
/// page index, content offset and arrow visibility after enough steps for motion to settle. Offsets
/// are 640 apart: on the map page 0 sits at x 640 and page 2 at -640, and in the pager the shown
/// page sits at 0 with its neighbours at ±640.
/// </summary>
public class ScenePagerTests : GameSceneTest
{
    // J36: page buttons (sound, ends, page node), ChangeGameMoveIndex by message, CQAniMoveMap in its own time.
    [Fact]
    public void Buttons_and_actions_move_between_three_pages()
    {
        NodeController next = null, toMap = null;
        int firstPageRuns = 0;
        LoadGameScene(() =>
        {
            // Starts the map off its page position; the first steps are expected to bring it back
            // to x 0.
            MoveCon.gameRoot.localPosition = new Vector3(300, 0, 0);
            // Replaces the first page's node with a counter, to count how often arriving on page 0
            // runs it.
            MoveCon.nc[0] = Counter("Page0", () => firstPageRuns++);
            next = Node<ChangeGameMoveIndex>("Next", a => a.moveCount = 1);
            toMap = Node<CQAniMoveMap>("ToMap", a => (a.moveTo, a.time) = (0, 0.2f));
        });
        EngineHost.Steps(30);
        var map = MoveCon.gameRoot;
        Assert.Equal(0f, map.localPosition.x);

        // Moving left plays the click sound on the second AudioSource within one step.
        MoveCon.MoveBtn(-1);
        EngineHost.Step();
        var click = Sound.GetComponents<AudioSource>()[1];
        Assert.True(click.isPlaying && click.clip == Sound.acs[0]);
        MoveCon.MoveBtn(1);
        EngineHost.Steps(30);
        MoveCon.MoveBtn(-1);
        Assert.Equal((0, 640f, 1), (MoveCon.nowMoveIndex, map.localPosition.x, firstPageRuns));
        Assert.True(!MoveCon.leftBtn.activeSelf && MoveCon.rightBtn.activeSelf);

        // Two runs of moveCount 1 take the map from page 0 to page 2, where only the left arrow
        // remains.
        for (int i = 0; i < 2; i++) Run(next, 30);
        Assert.Equal((2, -640f), (MoveCon.nowMoveIndex, map.localPosition.x));
        Assert.True(MoveCon.leftBtn.activeSelf && !MoveCon.rightBtn.activeSelf);
        // Jumps straight to page 0; the page-0 counter is still 1 afterwards.
        Run(toMap, 20);
        Assert.Equal((0, 640f, 1), (MoveCon.nowMoveIndex, map.localPosition.x, firstPageRuns));
    }
}

public class SelectPagerTests : GameSceneTest
{
    // J37: a swipe longer than l, arrows, spot and text index; on enable the played level's page (five a page);
    // with two pages one arrow each; a move past the end keeps the page in place.
    [Fact]
    public void Swipes_arrows_index_and_the_played_levels_page()
    {
        PageHuaDong pager = null;
        var pages = new CanvasGroup[3];
        Transform spots = null;
        Text label = null;
        LoadGameScene(() =>
        {
            pager = Make<PageHuaDong>("Pages", Select.transform);
            (pager.pageSize, pager.l) = (3, 100);
            pager.transform.localPosition = new Vector3(100, 0, 0);
            // Only the first page starts active.
            for (int i = 0; i < 3; i++) (pages[i] = Make<CanvasGroup>("Page" + i, pager.transform)).gameObject.SetActive(i == 0);
            (pager.LeftArrow, pager.RightArrow) = (Go("Left"), Go("Right"));
            pager.IndexGameObject = spots = Make<Transform>("Spots");
            // Four spots 10 apart; the last one is expected to move to the current page's spot, x
            // 0 on page 0 and 10 on page 1.
            for (int i = 0; i < 4; i++) Make<Transform>("Spot" + i, spots).localPosition = new Vector3(i * 10, 0, 0);
            pager.indexGameObjectType = PageHuaDong.IndexGameObjectType.Spot;
            label = Make<Text>("Label", Make<Transform>("PageText"));
            pager.page = ScriptableObject.CreateInstance<MultiLanguageText>();
            // Every language field gets the same template, so the label reads alike in any
            // language; the asterisk becomes the 1-based page number.
            foreach (var f in typeof(MultiLanguageText).GetFields()) f.SetValue(pager.page, "Page *");
        });
        EngineHost.Steps(30);
        Assert.True(!pager.LeftArrow.activeSelf && spots.GetChild(3).position == Vector3.zero);
        // Presses at fromX, releases at toX one step later, then lets the motion settle.
        void Swipe(float fromX, float toX)
        {
            Input.mousePosition = new Vector3(fromX, 900);
            Input.SetMouseButton(0, true);
            EngineHost.Step();
            Input.mousePosition = new Vector3(toX, 900);
            Input.SetMouseButton(0, false);
            EngineHost.Steps(30);
        }

        Swipe(600, 550);
        Assert.Equal(0, pager.nowPage);
        // Dragging left turns to page 1: it ends at x 0 fully visible, page 0 at -640 with alpha
        // 0.
        Swipe(600, 300);
        Assert.Equal((1, 0f, 1f), (pager.nowPage, pages[1].transform.localPosition.x, pages[1].alpha));
        Assert.Equal((-640f, 0f), (pages[0].transform.localPosition.x, pages[0].alpha));
        Assert.True(pager.LeftArrow.activeSelf && pager.RightArrow.activeSelf && spots.GetChild(3).position.x == 10);
        // Dragging right returns to page 0, leaving page 1 at 640.
        Swipe(300, 600);
        Assert.Equal((0, 640f, 1f), (pager.nowPage, pages[1].transform.localPosition.x, pages[0].alpha));

        // Two forward moves reach the last page, where the right arrow hides.
        pager.MoveAction(false);
        pager.MoveAction(false);
        Assert.True(pager.nowPage == 2 && !pager.RightArrow.activeSelf);
        (pager.indexGameObjectType, pager.IndexGameObject) = (PageHuaDong.IndexGameObjectType.Text, label.transform.parent);
        // A third forward move stays on page 2; with the Text index type the label reads Page 3.
        pager.MoveAction(false);
        Assert.Equal((2, "Page 3"), (pager.nowPage, label.text));

        // Re-enabling Select with level 7 is expected to open page index 1.
        Lm.nowlevel = 7;
        Select.SetActive(false);
        Select.SetActive(true);
        Assert.Equal((1, "Page 2"), (pager.nowPage, label.text));

        // With pageSize 2, a back and a forward move return to page 1, and a further forward move
        // past the end leaves it at x 0 with only the left arrow.
        pager.pageSize = 2;
        pager.MoveAction(true);
        pager.MoveAction(false);
        EngineHost.Steps(30);
        pager.MoveAction(false);
        EngineHost.Step();
        Assert.True(pager.LeftArrow.activeSelf && !pager.RightArrow.activeSelf && pages[1].transform.localPosition.x == 0);
        // Back on page 0 of two pages, the arrows swap.
        pager.MoveAction(true);
        Assert.True(!pager.LeftArrow.activeSelf && pager.RightArrow.activeSelf);
    }
}
