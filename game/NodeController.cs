/*
 * Decides whether a node is complete from the completion checks on its own GameObject and builds a
 * reactive sequence for that result. The completion actions and chosen parallel nodes run
 * together; once all finish, that branch's child nodes run. CheckCompletion hands the sequence to
 * the injected command handler using ExecuteType, and clicks, Start or OnEnable trigger it. Each
 * parallel or child node picks its own branch from its own IsComplete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Shapes;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

/// <summary>
/// 物体点击基础控制器
/// </summary>
public class NodeController : MonoBehaviour, IPointerClickHandler
{
    #region Fields

    public CommandHandler.ExecuteType ExecuteType;

    public bool NodeHasClickEvent = false;//物体默认自带点击事件
    public bool NeedAllComplete;//判断依据，所有节点都完成
    public bool CheckOnStart = false;//初始首先判断（测试）
    public bool CheckOnEnable = false;
    /// <summary>
    /// Not serialized, so it starts false; the Do hooks on each built sequence set and clear it.
    /// </summary>
    [NonSerialized]
    public bool IsActing = false;
    
    /// <summary>
    /// With checkPage on, clicks count only while BagCon's gmc.nowMoveIndex equals usePageIndex.
    /// </summary>
    [SerializeField]
    public bool checkPage = false;
    [SerializeField]
    public int usePageIndex = 0;
    [Inject]
    private CommandHandler _ch;

    public List<GameObject> ChildNodes = new List<GameObject>();//先驱节点
    /// <summary>
    /// Nodes run alongside this node's own actions: ActingOnComplete joins one to the complete
    /// branch, ActingOnIncomplete to the incomplete one; inactive nodes are skipped.
    /// </summary>
    public List<ParallelNode> ParallelActingNodes = new List<ParallelNode>();
    [Serializable]
    public class ParallelNode
    {
        public NodeController Controller;
        public bool ActingOnComplete;
        public bool ActingOnIncomplete = false;
    }
    public List<NodeController> CompleteChildNodes = new List<NodeController>();
    public List<NodeController> IncompleteChildNodes = new List<NodeController>();

    /// <summary>
    /// Filled once in Awake; check or action components added later are ignored.
    /// </summary>
    List<Func<bool>> NodeCompletionChecks = new List<Func<bool>>();
    List<IObservable<Unit>> CompleteActions = new List<IObservable<Unit>>();
    #endregion

    #region Methods

    void Awake()
    {
        //添加完成条件检测
        foreach (INodeCompletionCheck c in gameObject.GetComponents<INodeCompletionCheck>())
        {
            NodeCompletionChecks.Add(c.Check);
        }

        //添加完成条件
        foreach (var c in gameObject.GetComponents<NodeCompleteAction>())
        {
            CompleteActions.Add(c.GetObservable());
        }
        // Skip(1) drops the value seen at subscription, so only real start and stop changes of
        // IsActing are logged.
        this.ObserveEveryValueChanged(a => a.IsActing).Skip(1).Subscribe(a =>
        {
            if (a)
            {
                print(name + "节点开始运行");
            }
            else
            {
                print(name + "节点结束运行");
            }
        });
    }

    void Start()
    {
        if (CheckOnStart)
            CheckCompletion();
    }

    void OnEnable()
    {
        if (CheckOnEnable)
        {
            CheckCompletion();
        }
    }

    /// <summary>
    /// No checks means complete. With checks returning true and false, NeedAllComplete gives false,
    /// otherwise Any gives true.
    /// </summary>
    public bool IsComplete
    {
        get {

            if (NodeCompletionChecks.Count != 0)
            {
                if (NeedAllComplete)
                    return NodeCompletionChecks.All(n => n());
                else return NodeCompletionChecks.Any(n => n());
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// The branch is chosen now, from IsComplete at call time; the command handler then runs it
    /// according to ExecuteType.
    /// </summary>
    public void CheckCompletion()
    {
        if (IsComplete)
        {
            _ch.ExecuteCommand(OnComplete(), ExecuteType);
        }
        else
        {
            _ch.ExecuteCommand(OnIncomplete(), ExecuteType);
        }


    }

    /// <summary>
    /// Same branch choice, but returns the sequence unexecuted so another node or caller can
    /// compose it.
    /// </summary>
    public IObservable<Unit> GetObservable()
    {
        if (IsComplete)
        {
            return OnComplete();
        }
        else
        {
            return OnIncomplete();
        }
    }
    /// <summary>
    /// Parallel nodes are filtered and their branches picked here, when the sequence is built, not
    /// later when it is subscribed.
    /// </summary>
    IObservable<Unit> OnComplete()
    {
        List<IObservable<Unit>> ParallelActingTasks = new List<IObservable<Unit>>();
        if (CompleteActions != null)
        {
            ParallelActingTasks.AddRange(CompleteActions);
        }

        //开始执行并行动作
        foreach (ParallelNode p in ParallelActingNodes.Where(n => n.Controller.gameObject.activeInHierarchy && n.ActingOnComplete))
        {
            if (p.Controller.IsComplete)
            {
                ParallelActingTasks.Add(p.Controller.OnComplete());
            }
            else
            {
                ParallelActingTasks.Add(p.Controller.OnIncomplete());
            }
        }





        // WhenAll waits for every completion action and parallel task; SelectMany then starts the
        // active complete-child nodes together. IsActing stays true from subscription until the
        // chain completes, is cancelled or errors.
        return Observable.WhenAll(ParallelActingTasks)//所有该执行的动作，包括外部调用的
            .SelectMany(
                Observable.WhenAll(
                    CompleteChildNodes.Where(n => n.gameObject.activeInHierarchy).Select(n => (!n.IsComplete) ?
                    n.OnIncomplete() : n.OnComplete())))//执行子节点
            .DoOnSubscribe(() => IsActing = true)
            .DoOnCancel(() => IsActing = false)
            .DoOnCompleted(() => IsActing = false)
        .DoOnError(e => IsActing = false);
    }

    /// <summary>
    /// Incomplete branch: no completion actions run, only parallel nodes flagged
    /// ActingOnIncomplete, followed by the active incomplete-child nodes.
    /// </summary>
    IObservable<Unit> OnIncomplete()
    {
        List<IObservable<Unit>> ParallelTasks = new List<IObservable<Unit>>();
        foreach (ParallelNode p in ParallelActingNodes.Where(n => n.Controller.gameObject.activeInHierarchy && n.ActingOnIncomplete))
        {
            if (p.Controller.IsComplete)
            {
                ParallelTasks.Add(p.Controller.OnComplete());
            }
            else
            {
                ParallelTasks.Add(p.Controller.OnIncomplete());
            }
        }

        List<IObservable<Unit>> IncompleteTasks = new List<IObservable<Unit>>();
        foreach (NodeController p in IncompleteChildNodes.Where(n => n.gameObject.activeInHierarchy))
        {
            if (p.IsComplete)
            {
                IncompleteTasks.Add(p.OnComplete());
            }
            else
            {
                IncompleteTasks.Add(p.OnIncomplete());
            }
        }

        return Observable.WhenAll(ParallelTasks)
            .SelectMany(
                Observable.WhenAll(
                    IncompleteChildNodes.Where(n => n.gameObject.activeInHierarchy).Select(n => (!n.IsComplete) ?
                    n.OnIncomplete() : n.OnComplete())))//执行子节点
            .DoOnSubscribe(() => IsActing = true)
            .DoOnCancel(() => IsActing = false)
            .DoOnCompleted(() => IsActing = false)
            .DoOnError(e => IsActing = false);
    }


    #endregion

    /// <summary>
    /// Ignored while BagCon.instance.isCon is set, and unless NodeHasClickEvent is on.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if(BagCon.instance != null && BagCon.instance.isCon)return;
        if (NodeHasClickEvent)
        {
            if(GetComponent<CQGetItem>() != null)
            {
                // A node with CQGetItem completes only while the bag holds fewer than four items;
                // without a BagCon instance the lifted comparison null < 4 is false, so the click
                // does nothing.
                if(BagCon.instance?.items.Count < 4)
                {
                    if(checkPage == true)
                    {
                        // A missing BagCon makes this comparison false too, and e.g. usePageIndex
                        // 2 with nowMoveIndex 1 also ignores the click.
                        if(BagCon.instance?.gmc.nowMoveIndex == usePageIndex)
                        {
                            CheckCompletion();
                        }
                    }else
                    {
                        CheckCompletion();
                    }
                }
            }else
            {
                if(checkPage == true)
                {
                    if(BagCon.instance?.gmc.nowMoveIndex == usePageIndex)
                    {
                        CheckCompletion();
                    }
                }else
                {
                    CheckCompletion();
                }
            }
        }
    }
}
