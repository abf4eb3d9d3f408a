/*
 * Recycles a small pool of grid children to show a long list inside a clipped NGUI scroll view. A
 * caller-supplied callback fills in each item's content whenever a pooled object is reused. Init
 * or Refersh records the item count and start index, then a coroutine calls InitGird, which builds
 * the pool, fills the first window of items and hooks the panel's clip-move and the scroll view's
 * stop events. As the panel moves, its offset from the stored origin lastPos becomes a row or
 * column index, and FillItem moves each pooled object to its new data slot. SetDelegate must be
 * called before the coroutine runs, or the first fill reaches no callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

/// <summary>
/// 自定义循环列表
/// </summary>
[RequireComponent(typeof(UIGrid))]
public class UILoopScrollViewBase : NGUIMonoBehaviour
{
    /// <summary>
    /// Receives the pooled item's transform, the data index it now shows, and isClear, which is
    /// true for the last slot filled in a pass.
    /// </summary>
    public delegate void OnItemChange(Transform obj, int index,bool isClear);
    private OnItemChange m_pItemChangeCallBack;

    /// <summary>
    /// 最大个数
    /// </summary>
    private int _maxCount = 0;

    public UIScrollView _scrollView;

    public UIGrid _grid;

    /// <summary>
    /// 条目
    /// </summary>
    public GameObject _templateItem;

    /// <summary>
    /// 等待减载
    /// </summary>
    public float _refreshWaitCount;

    /// <summary>
    /// Pool of grid children, in child order; slot numbers passed to FillItem index into this list.
    /// </summary>
    private List<GameObject> m_itemList = new List<GameObject>();
    private Vector2 _scrollViewPos = new Vector2(0f,0f);

    /// <summary>
    /// 获得初始列表最大数量
    /// </summary>
    public int InitMaxGrid
    {
        // Reading this also divides _startIndex by the items per line in vertical mode, the same
        // conversion InitGird makes.
        get
        {
            int _result = 0;
            _grid = this.transform.GetComponent<UIGrid>();
            _scrollView = this.transform.parent.GetComponent<UIScrollView>();
            UIPanel uipanel = _scrollView.GetComponent<UIPanel>();
            _maxPerLine = _grid.maxPerLine == 0 ? 1 : _grid.maxPerLine;
            if (_scrollView.movement == UIScrollView.Movement.Vertical)              //竖直方向滑动
            {
                // Visible rows plus one spare, e.g. height 500 and cellHeight 100 give 6 rows,
                // times 3 per line gives 18 items.
                _result = Mathf.CeilToInt(uipanel.height / _grid.cellHeight) + 1;  
                _result *= _maxPerLine;
                _startIndex /= _maxPerLine;
            }
            else if(_scrollView.movement == UIScrollView.Movement.Horizontal)        //水平方向滑动
            {
                _result = Mathf.CeilToInt(uipanel.width / _grid.cellWidth) + 1;
            }
            return _result; 
        }
    }

    public void SetDelegate(OnItemChange _onItemChange)
    {
        m_pItemChangeCallBack = _onItemChange;
    }

    private void OnItemChangeMsg(Transform obj,int index,bool isClear)
    {
        if(m_pItemChangeCallBack!=null)
          m_pItemChangeCallBack(obj, index, isClear);
    }
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="maxCount">最大个数</param>
    /// <param name="templateItem">模板</param>
    public void Init(int maxCount,int starindex = 1, GameObject templateItem = null,float waitCount = 1f)
    {
        _maxCount = maxCount;
        _startIndex = starindex;
        _grid = this.transform.GetComponent<UIGrid>();
        _scrollView = this.transform.parent.GetComponent<UIScrollView>();
        // Captures the panel's current position as the scroll origin that later offsets are
        // measured from.
        ResetPos();
        _grid.gameObject.SetActive(true);
        _refreshWaitCount = waitCount;
        if(templateItem)
        {
            _templateItem = templateItem;
        }
        else
        {
            // Without an explicit template, the grid's first child is cloned; the grid must
            // therefore already hold one child.
            _templateItem = _grid.transform.GetChild(0).gameObject;
        }
        _grid.repositionNow = true;
        
        // InitGird runs from the coroutine after it yields once, not during this call.
        StartCoroutine(Respositon(_refreshWaitCount));
    }
    IEnumerator Respositon(float waitCount = 0,bool isresetViewPos = true)
    {
        yield return waitCount;
        InitGird(isresetViewPos);
    }
    /// <summary>
    /// Reuses the existing pool and lastPos origin; passing false keeps the current scroll position
    /// instead of resetting it.
    /// </summary>
    public void Refersh(int maxCount, int starindex = 1,bool isresetViewPos = true)
    {
        _maxCount = maxCount;
        _startIndex = starindex;
        StartCoroutine(Respositon(_refreshWaitCount, isresetViewPos));
    }
    private void InitGird(bool isresetViewPos = true)
    {
        // Existing children are all deactivated here; only those filled below become active again.
        m_itemList.Clear();
        _scrollViewPos = _scrollView.transform.localPosition;
        for (int i = 0; i < _grid.transform.childCount; i++)
        {
            GameObject _gameObject = _grid.transform.GetChild(i).gameObject;
            _gameObject.SetActive(false);
            m_itemList.Add(_gameObject);
        }
        // childCount begins as the whole list and is only reduced, so it never exceeds _maxCount.
        childCount = _maxCount;
        int childCountEX = 0;
        lastIndex = 0;
        UIPanel panel = _scrollView.GetComponent<UIPanel>();

        _maxPerLine = _grid.maxPerLine == 0 ? 1 : _grid.maxPerLine;
        if (_scrollView.movement == UIScrollView.Movement.Vertical)              //竖直方向滑动
        {
            childCountEX = Mathf.CeilToInt(panel.height / _grid.cellHeight) + 1;            
            childCountEX *= _maxPerLine;
            // In vertical mode the start index becomes a row number, e.g. item 7 with 3 per line
            // becomes row 2.
            _startIndex /= _maxPerLine;
        }
        else if (_scrollView.movement == UIScrollView.Movement.Horizontal)        //水平方向滑动
        {
            childCountEX = Mathf.CeilToInt(panel.width / _grid.cellWidth) + 1;
        }
        // The recycling handler is installed only when the list is longer than the visible window
        // plus one line; shorter lists just fill every item once.
        if (childCount > childCountEX + _grid.maxPerLine)
        {
            childCount = childCountEX + _grid.maxPerLine;
            panel.onClipMove = (UIPanel uiPanel) =>
            {
                // Scrolling a vertical list down raises the panel's y, so vec.y goes negative; a
                // positive value means the view is above its origin.
                Vector3 vec = lastPos.Value - panel.transform.localPosition;
                float vecLength = vec.y != 0 ? vec.y : vec.x;
                int index = 0;
                if (_scrollView.movement == UIScrollView.Movement.Vertical)  //竖直方向滑动
                {
                    if (vecLength > 0)
                    {
                        return;
                    }
                    vecLength = -vecLength;
                    // Whole rows scrolled past, e.g. 250 units with cellHeight 100 gives index 2.
                    index = Mathf.FloorToInt(vecLength / _grid.cellHeight);
                }
                else if (_scrollView.movement == UIScrollView.Movement.Horizontal)  //水平方向滑动
                {
                    index = Mathf.FloorToInt(vecLength / _grid.cellWidth);
                    if (index < 0)
                    {
                        return;
                    }
                }
                if (lastIndex == index)
                {
                    return;
                }
                // Stops recycling once the window would run past the end of the list.
                if (index + childCount > _maxCount)
                {
                    return;
                }
                lastIndex = index;
                if (_scrollView.movement == UIScrollView.Movement.Vertical)
                {
                    if ((index -1) * _maxPerLine + childCount < _maxCount)
                    {
                        // With index 2, 3 per line and 21 pooled items, data items 6 to 26 go into
                        // slots 0 to 20.
                        for (int i = index * _maxPerLine; i < childCount + index * _maxPerLine; i++)
                        {
                            if (i >= _maxCount)
                            {
                                return;
                            }
                            FillItem(i - index * _maxPerLine, i, i == childCount + index * _maxPerLine - 1 || i == childCount - 1);
                        }
                    }
                }
                else if (_scrollView.movement == UIScrollView.Movement.Horizontal)
                {
                    for (int i = index; i < childCount + index; i++)
                    {
                        if (i >= _maxCount)
                        {
                            return;
                        }
                        FillItem(i - index * _maxPerLine, i, i == childCount + index - 1);
                    }
                }
            };
        }
        _scrollView.onStoppedMoving = new UIScrollView.OnDragNotification(OnDragFinished);
        // Adds clones of the template until the pool holds childCount objects; extra existing
        // children stay inactive.
        for (int i = 0; i < childCount; i++)
        {
            if (i >= m_itemList.Count)
            {
                GameObject ab = NGUITools.AddChild(_grid.gameObject, _templateItem);
                ab.SetActive(true);
                ab.transform.localScale = _templateItem.transform.localScale;
                m_itemList.Add(ab);
            }
        }
        for (int i = 0; i < childCount; i++)
        {
            bool isClear = false;
            if (i == childCount - 1)
            {
                isClear = true;
            }
            if (i >= _maxCount)
            {
                break;
            }
            FillItem(i, i, isClear);
        }
        if(isresetViewPos == true)
        _scrollView.ResetPosition();

        // A SpringPanel added here targets the current position, so enabling it later does not
        // jump the view.
        SpringPanel spring = panel.transform.GetComponent<SpringPanel>();
        if (spring == null)
        {
            spring = panel.gameObject.RequireComponent<SpringPanel>();
            spring.target = panel.transform.localPosition;
        }
        // Falls back to the spring's target while it is moving, since the panel has not reached
        // its resting place yet.
        if(lastPos == null)
        {
            lastPos = (spring.enabled == true? spring.target:panel.transform.localPosition);
        }
        if(_startIndex != 0)
        {
            if (_scrollView.movement == UIScrollView.Movement.Vertical)
            {
                // Scrolls just far enough that the start row sits at the bottom edge, e.g. row 9,
                // cellHeight 100 and height 500 move the panel up by 500.
                float dis = (_startIndex + 1) * _grid.cellHeight - panel.height;
                if (dis > 0)
                {
                    spring.target = lastPos.Value + new Vector3(0,dis,0);
                    spring.enabled = true;
                }
            }
            else if (_scrollView.movement == UIScrollView.Movement.Horizontal)
            {
                // Moves the panel left so the start column sits at the panel's original left edge.
                spring.target = lastPos.Value - new Vector3(_startIndex*_grid.cellWidth, 0, 0);
                spring.enabled = true;
            }
        }
    }

    /// <summary>
    /// 滚动结束
    /// </summary>
    private void OnDragFinished()
    {
        if (_scrollView.movement == UIScrollView.Movement.Vertical)              //竖直方向滑动
        {
            int check = (int)_scrollViewPos.y;
            // Refills the current window only when the scroll view stopped within about 10 units
            // of where it was when InitGird ran.
            if(check+10 > (int)_scrollView.transform.localPosition.y  && check-10 < (int)_scrollView.transform.localPosition.y)
            {
                for (int i = lastIndex * _maxPerLine; i < childCount + lastIndex * _maxPerLine; i++)
                {
                    if (i >= _maxCount)
                    {
                        return;
                    }
                    FillItem(i - lastIndex * _maxPerLine, i, i == childCount + lastIndex * _maxPerLine - 1 || i == childCount - 1);
                }
            }
        }
        else if (_scrollView.movement == UIScrollView.Movement.Horizontal)       //水平方向滑动
        {
            int check = (int)_scrollViewPos.x;
            if (check + 10 > (int)_scrollView.transform.localPosition.x && check - 10 < (int)_scrollView.transform.localPosition.x)
            {
                for (int i = lastIndex; i < childCount + lastIndex; i++)
                {
                    if (i >= _maxCount)
                    {
                        return;
                    }
                    FillItem(i - lastIndex * _maxPerLine, i, i == childCount + lastIndex - 1);
                }
            }
        }

    }
    /// <summary>
    /// 替换
    /// </summary>
    public void FillItem(int oldIndex, int index ,bool isClear)
    {
        // Slot numbers beyond the pool wrap around, e.g. slot 23 in a pool of 21 becomes slot 2;
        // the pool must not be empty.
        int _oldindex = oldIndex;
        if(m_itemList.Count <= _oldindex)
        {
            _oldindex %= m_itemList.Count;
        }
        // The object's name is set to its data index.
        this.m_itemList[_oldindex].name = index.ToString();

        if (_scrollView.movement == UIScrollView.Movement.Horizontal)  //水平方向滑动
        {
            this.m_itemList[_oldindex].transform.localPosition = new Vector3(_grid.cellWidth * index, 0, 0);
            this.m_itemList[_oldindex].gameObject.SetActive(true);
        }
        else if (_scrollView.movement == UIScrollView.Movement.Vertical)  //竖直方向滑动
        {
            // Vertical grids lay out row by row, e.g. index 7 with 3 per line goes to row 2,
            // column 1, at (cellWidth, -2 * cellHeight).
            int y = index / _maxPerLine;
            int x = index % _maxPerLine;

            this.m_itemList[_oldindex].transform.localPosition = new Vector3(x*_grid.cellWidth, -_grid.cellHeight * y, 0);
            this.m_itemList[_oldindex].gameObject.SetActive(true);
        }
        OnItemChangeMsg(m_itemList[_oldindex].transform, index, isClear);
    }

    private int _maxPerLine;
    /// <summary>
    /// First visible row or column of the window last filled; the scroll handler skips work while
    /// the index stays the same.
    /// </summary>
    private int lastIndex = 0;
    /// <summary>
    /// Changes only the bound used by later scroll and refill passes; the pool and the layout are
    /// not rebuilt.
    /// </summary>
    public void OnSetMaxIndex(int max)
    {
        _maxCount = max;
    }
    public int OnGetMaxIndex()
    {
        return _maxCount;
    }
    /// <summary>
    /// Panel position used as scroll origin; null until ResetPos or InitGird sets it.
    /// </summary>
    Vector3? lastPos = null;
    private int childCount = 0;
    public void ResetPos()
    {
        lastPos = _scrollView.GetComponent<UIPanel>().transform.localPosition;
    }
    private int _startIndex = 0;
    /// <summary>
    /// Needs the SpringPanel that InitGird adds and a set lastPos, so call it only after the grid
    /// has been built.
    /// </summary>
    public void SetViewPos(int index)
    {
        if (index != 0)
        {
            UIPanel panel = _scrollView.GetComponent<UIPanel>();
            SpringPanel spring = panel.transform.GetComponent<SpringPanel>();
            if (_scrollView.movement == UIScrollView.Movement.Vertical)
            {
                // Unlike _startIndex, the index here is an item index and is converted to a row
                // inline before the same bottom-edge calculation.
                float dis = (index/_maxPerLine + 1) * _grid.cellHeight - panel.height;
                if (dis > 0)
                {
                    spring.target = lastPos.Value + new Vector3(0, dis, 0);
                    spring.enabled = true;
                }
            }
            else if (_scrollView.movement == UIScrollView.Movement.Horizontal)
            {
                spring.target = lastPos.Value - new Vector3(index * _grid.cellWidth, 0, 0);
                spring.enabled = true;
            }
        }
    }
}
