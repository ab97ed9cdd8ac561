/*
 * Tracks which integer keys of a checkpoint have been checked and stores the set through
 * SQLHandler. The set goes to system data when ID.IsUnique holds and to temp data under
 * ID.SaveSlotID otherwise. CheckedSet loads the set on first access and caches it in checkSet, so
 * all later reads and writes share one instance. Check adds a new key, saves it, raises
 * CheckAction and raises CompleteAction once ChecksCount keys are present. UnCheck removes and
 * saves a key but raises nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

[CreateAssetMenu(menuName = "Checkpoint")]
//关卡检测类，可以设置总共要检测的数量，能够获得当前已经检测到的数量，设置检查点，注销检查点，判断检查点是否被设置，判断能否完成关卡
public class Checkpoint : ScriptableObjectWithID
{
    public int ChecksCount;

    private HashSet<int> checkSet;

    public event System.Action CompleteAction
    {
        add
        {
            // A handler already in the invocation list is not added again, so repeated
            // subscription still fires it once.
            if (completeAction == null || !completeAction.GetInvocationList().Contains<System.Delegate>(value))
            {
                completeAction += value;                
            }
        }
        remove => completeAction -= value;
    }

    private event System.Action completeAction;

    public event System.Action<int> CheckAction
    {
        add
        {
            if (checkAction == null || !checkAction.GetInvocationList().Contains<System.Delegate>(value))
            {
                checkAction += value;                
            }
        }
        remove => checkAction -= value;
    }
    

    private event System.Action<int> checkAction;

    public SQLHandler _sh => SQLHandler.Instance;

    //根据存储的模式，读取相应的数据
    public HashSet<int> CheckedSet
    {
        get
        {
            if (checkSet == null)
            {
                if (ID.IsUnique)
                {
                    checkSet = _sh.GetSystemData(ID.ID, new HashSet<int>());
                }
                else
                {
                    checkSet = _sh.GetTempData(ID.ID, new HashSet<int>(), ID.SaveSlotID);
                }
            }
            
            return checkSet;
        }
    } 

    public int CompleteCheckCount => CheckedSet.Count;

    public virtual bool IsComplete => ChecksCount <= CompleteCheckCount;

    //通过key值来设置检查点
    public virtual void Check(int key)
    {
        var checkedSet = CheckedSet;
        if (!checkedSet.Contains(key))
        {
            checkedSet.Add(key);
            if (ID.IsUnique)
            {
                _sh.SetSystemData(ID.ID, checkedSet);
            }
            else
            {
                _sh.SetTempData(ID.ID, checkedSet, ID.SaveSlotID);
            }

            checkAction?.Invoke(key);

            // This fires for every new key while the count stays at or above ChecksCount. For
            // example, with ChecksCount 3 it fires for the third key and again for a fourth.
            if (IsComplete)
            {
                completeAction?.Invoke();
            }
        }
    }
    //通过key值来判断检查点是否被设置
    public bool IsCheck(int key)
    {
        return CheckedSet.Contains(key);
    }
    //注销检查点
    public virtual void UnCheck(int key)
    {
        var checkedSet = CheckedSet;
        if (checkedSet.Contains(key))
        {
            checkedSet.Remove(key);
            if (ID.IsUnique)
            {
                _sh.SetSystemData(ID.ID, checkedSet);
                return;
            }

            _sh.SetTempData(ID.ID, checkedSet, ID.SaveSlotID);
            
        }
    }
}
