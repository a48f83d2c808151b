// Stand-in for the recycling list adapter (namespace frame8): one views holder per item, each a copy
// of the item prefab beside it; nothing is recycled or scrolled.
using System.Collections.Generic;
using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Classic
{
    public abstract class CAbstractViewsHolder
    {
        public RectTransform root;
        public int ItemIndex;

        public void Init(RectTransform rootPrefab, int itemIndex)
        {
            root = Object.Instantiate(rootPrefab, rootPrefab.parent);
            ItemIndex = itemIndex;
            root.gameObject.SetActive(true);
            CollectViews();
        }

        public virtual void CollectViews() { }
    }

    public abstract class ClassicSRIA<TItemViewsHolder> : MonoBehaviour where TItemViewsHolder : CAbstractViewsHolder
    {
        /// <summary>The shown items, in order.</summary>
        public readonly List<TItemViewsHolder> ViewsHolders = new List<TItemViewsHolder>();

        protected virtual void Awake() { }
        protected virtual void Start() { }
        protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);
        protected abstract void UpdateViewsHolder(TItemViewsHolder viewsHolder);

        public void ResetItems(int count)
        {
            RemoveItems(0, ViewsHolders.Count);
            for (int i = 0; i < count; i++)
            {
                var viewsHolder = CreateViewsHolder(i);
                ViewsHolders.Add(viewsHolder);
                UpdateViewsHolder(viewsHolder);
            }
        }

        public void RemoveItems(int index, int count)
        {
            foreach (var viewsHolder in ViewsHolders.GetRange(index, count)) Destroy(viewsHolder.root.gameObject);
            ViewsHolders.RemoveRange(index, count);
            for (int i = index; i < ViewsHolders.Count; i++) ViewsHolders[i].ItemIndex = i;
        }

        /// <summary>Every item is shown, so there is nothing to scroll to.</summary>
        public void SmoothScrollTo(int itemIndex) { }
    }
}

namespace frame8.Logic.Misc.Other.Extensions
{
    /// <summary>Only here so that the namespace exists.</summary>
    public static class Extensions { }
}
