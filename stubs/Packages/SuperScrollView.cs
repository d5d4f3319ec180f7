// Stand-in for SuperScrollView (SuperScrollView): lists and grids that build the items of a window
// through the game's callback, from item templates found among their (inactive) children, and
// recycle items that scroll out. A list of count -1 is endless and centred on its snapped item.
// ClickEventListener passes pointer events to handlers set by code. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SuperScrollView
{
    public enum ItemCornerEnum { LeftBottom, LeftTop, RightTop, RightBottom }

    public class LoopListViewItem2 : MonoBehaviour
    {
        public int ItemIndex { get; internal set; }
        public string ItemPrefabName { get; internal set; }
    }

    public class LoopGridViewItem : LoopListViewItem2 { }

    /// <summary>What lists and grids share: templates, the pool, and the window of shown items.</summary>
    public abstract class LoopViewBase<TItem> : MonoBehaviour where TItem : LoopListViewItem2
    {
        // How many items the window shows (a prefab setting).
        public int ShownCount = 5;
        protected int mItemCount;
        protected int mFirst;
        protected readonly SortedDictionary<int, TItem> mShown = new SortedDictionary<int, TItem>();
        readonly List<TItem> mPool = new List<TItem>();

        public TItem NewListViewItem(string itemPrefabName)
        {
            var item = mPool.FirstOrDefault(i => i && i.ItemPrefabName == itemPrefabName);
            if (item != null) mPool.Remove(item);
            else
            {
                // Templates are found here by child name, and First throws when no child matches;
                // the library takes its templates from the item prefab list set up on the view.
                var template = transform.Cast<Transform>().First(t => t.gameObject.name == itemPrefabName);
                var go = Instantiate(template.gameObject, transform);
                go.name = itemPrefabName;
                item = go.GetComponent<TItem>() ?? go.AddComponent<TItem>();
                item.ItemPrefabName = itemPrefabName;
            }
            item.gameObject.SetActive(true);
            return item;
        }

        protected abstract IEnumerable<int> Window();
        protected abstract TItem Create(int index);

        /// <summary>Builds the items that came into the window and recycles those that left it.</summary>
        protected void RefreshWindow()
        {
            var wanted = Window().ToList();
            foreach (var index in mShown.Keys.Where(i => !wanted.Contains(i)).ToList())
            {
                var item = mShown[index];
                mShown.Remove(index);
                if (!item) continue;
                item.gameObject.SetActive(false);
                mPool.Add(item);
            }
            foreach (var index in wanted.Where(i => !mShown.ContainsKey(i)))
            {
                var item = Create(index);
                if (item == null) continue;
                item.ItemIndex = index;
                mShown[index] = item;
            }
            foreach (var pair in mShown) pair.Value.transform.SetAsLastSibling();
        }

        /// <summary>The player's drag of the list by n items.</summary>
        public virtual void ScrollBy(int n)
        {
            mFirst = Math.Max(0, Math.Min(mFirst + n, mItemCount - ShownCount));
            RefreshWindow();
        }
    }

    public class LoopListView2 : LoopViewBase<LoopListViewItem2>
    {
        Func<LoopListView2, int, LoopListViewItem2> mOnGetItemByIndex;
        int? mSnapTarget;

        public Action mOnEndDragAction;
        public Action<LoopListView2, LoopListViewItem2> mOnSnapNearestChanged;
        public int CurSnapNearestItemIndex { get; private set; }
        public ScrollRect ScrollRect => GetComponent<ScrollRect>() ?? gameObject.AddComponent<ScrollRect>();

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex)
        {
            mItemCount = itemTotalCount;
            mOnGetItemByIndex = onGetItemByIndex;
            CurSnapNearestItemIndex = 0;
            mFirst = 0;
            RefreshWindow();
        }

        protected override IEnumerable<int> Window()
        {
            if (mOnGetItemByIndex == null) return Enumerable.Empty<int>();
            if (mItemCount < 0) return Enumerable.Range(CurSnapNearestItemIndex - ShownCount / 2, ShownCount);
            return Enumerable.Range(mFirst, Math.Max(0, Math.Min(ShownCount, mItemCount - mFirst)));
        }

        protected override LoopListViewItem2 Create(int index) => mOnGetItemByIndex(this, index);

        public LoopListViewItem2 GetShownItemByItemIndex(int index) => mShown.TryGetValue(index, out var item) ? item : null;

        /// <summary>
        /// The corner argument is ignored here: the result is only an x offset, the item's index
        /// distance from the snapped item times its width, so index 7 with item 5 snapped and width
        /// 200 gives (400, 0, 0), where the library returns the corner's real position in the
        /// viewport.
        /// </summary>
        public Vector3 GetItemCornerPosInViewPort(LoopListViewItem2 item, ItemCornerEnum corner) =>
            new Vector3((item.ItemIndex - CurSnapNearestItemIndex) * ((RectTransform)item.transform).sizeDelta.x, 0, 0);

        /// <summary>
        /// timeOrSpeed is ignored here, and the snap lands whole on the next Update, while the
        /// library moves the list to the target over time.
        /// </summary>
        public void SetSnapTargetItemIndex(int itemIndex, float timeOrSpeed = -1) { mSnapTarget = itemIndex; }
        public void ClearSnapData() { mSnapTarget = null; }

        void SnapTo(int index)
        {
            if (index == CurSnapNearestItemIndex) return;
            CurSnapNearestItemIndex = index;
            RefreshWindow();
            mOnSnapNearestChanged?.Invoke(this, GetShownItemByItemIndex(index));
        }

        // The snap lands on the frame after it is set.
        void Update()
        {
            if (mSnapTarget == null) return;
            int target = mSnapTarget.Value;
            mSnapTarget = null;
            SnapTo(target);
        }

        public override void ScrollBy(int n)
        {
            if (mItemCount >= 0) { base.ScrollBy(n); return; }
            SnapTo(CurSnapNearestItemIndex + n);
            mOnEndDragAction?.Invoke();
        }
    }

    public class LoopGridView : LoopViewBase<LoopGridViewItem>
    {
        // Items per row (a prefab setting).
        public int ColumnCount = 1;
        Func<LoopGridView, int, int, int, LoopGridViewItem> mOnGetItemByRowColumn;

        public void InitGridView(int itemTotalCount, Func<LoopGridView, int, int, int, LoopGridViewItem> onGetItemByRowColumn)
        {
            mItemCount = itemTotalCount;
            mOnGetItemByRowColumn = onGetItemByRowColumn;
            mFirst = 0;
            RefreshWindow();
        }

        /// <summary>Scrolls so that the row holding the item comes first.</summary>
        public void MovePanelToItemByIndex(int itemIndex)
        {
            mFirst = 0;
            ScrollBy(itemIndex / ColumnCount * ColumnCount);
        }

        protected override IEnumerable<int> Window() =>
            mOnGetItemByRowColumn == null ? Enumerable.Empty<int>() : Enumerable.Range(mFirst, Math.Max(0, Math.Min(ShownCount, mItemCount - mFirst)));

        protected override LoopGridViewItem Create(int index) => mOnGetItemByRowColumn(this, index, index / ColumnCount, index % ColumnCount);

        public override void ScrollBy(int n)
        {
            mFirst = Math.Max(0, Math.Min(mFirst + n, mItemCount - 1)) / ColumnCount * ColumnCount;
            RefreshWindow();
        }
    }

    public class ClickEventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        Action<GameObject> mClick, mDown, mUp;

        public static ClickEventListener Get(GameObject obj) => obj.GetComponent<ClickEventListener>() ?? obj.AddComponent<ClickEventListener>();

        public void SetClickEventHandler(Action<GameObject> handler) { mClick = handler; }
        public void SetPointerDownHandler(Action<GameObject> handler) { mDown = handler; }
        public void SetPointerUpHandler(Action<GameObject> handler) { mUp = handler; }

        internal bool Handles(Type handler) =>
            handler == typeof(IPointerClickHandler) ? mClick != null : handler == typeof(IPointerDownHandler) ? mDown != null : mUp != null;

        public void OnPointerClick(PointerEventData eventData) => mClick?.Invoke(gameObject);
        public void OnPointerDown(PointerEventData eventData) => mDown?.Invoke(gameObject);
        public void OnPointerUp(PointerEventData eventData) => mUp?.Invoke(gameObject);
    }
}
