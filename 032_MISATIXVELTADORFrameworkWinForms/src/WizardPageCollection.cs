/*
 * Keeps the ordered list of wizard pages for one owning WizardControl, offered both as a typed
 * list and through the non-generic IList. Public Add, Remove and Clear work on the owner's
 * Controls collection and leave the list alone. The list changes only through AddInternal,
 * RemoveInternal and MoveTo. Count, IndexOf, Contains and the indexer read only the list. Insert
 * adds a page and then moves it, keeping the owner's child order and the list position in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    public class WizardPageCollection : IList, ICollection, IEnumerable
    {       
        // Methods
        public WizardPageCollection(WizardControl owner)
        {
            this.items = new List<WizardPage>();
            // owner isn't checked here; Add, Remove and MoveTo use it directly.
            this.owner = owner;
        }

        public void Add(WizardPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            this.owner.Controls.Add(page);
            // Only a page that ended up among the owner's controls is moved to the last child
            // position; with 3 controls it gets index 2.
            if (this.owner.Controls.Contains(page))
            {
                this.owner.Controls.SetChildIndex(page, this.owner.Controls.Count - 1);
            }
        }

        internal void AddInternal(WizardPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            // No duplicate check, so two calls with the same page list it twice.
            this.items.Add(page);
        }

        public void AddRange(WizardPage[] pages)
        {
            if (pages == null)
            {
                throw new ArgumentNullException("pages");
            }
            // Adds one page at a time; a null element throws from Add after the earlier pages are
            // already added.
            foreach (WizardPage page in pages)
            {
                this.Add(page);
            }
        }

        public void Clear()
        {
            // Ends only when items is empty, and items shrinks only through RemoveInternal, so
            // this depends on each removal from the owner's controls reaching RemoveInternal.
            while (this.items.Count > 0)
            {
                this.Remove(this.items[0]);
            }
        }

        public bool Contains(WizardPage page)
        {
            return this.items.Contains(page);
        }

        public void CopyTo(WizardPage[] array, int arrayIndex)
        {
            this.items.CopyTo(array, arrayIndex);
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        void ICollection.CopyTo(Array array, int index)
        {
            if (this.items.Count > 0)
            {
                // Copying through a typed array lets Array.Copy check element types; an empty
                // collection copies nothing and checks neither array nor index.
                WizardPage[] pageArray = ((List<WizardPage>)this.items).ToArray();
                Array.Copy(pageArray, 0, array, index, this.items.Count);
            }
        }

        int IList.Add(object value)
        {
            WizardPage page = value as WizardPage;
            if (page == null)
            {
                throw new ArgumentException("value");
            }
            this.Add(page);
            // The position comes from items, so the result depends on AddInternal having run for
            // the page.
            return this.IndexOf(page);
        }

        bool IList.Contains(object value)
        {
            WizardPage page = value as WizardPage;
            if (page == null)
            {
                return false;
            }
            return this.Contains(page);
        }

        int IList.IndexOf(object value)
        {
            if (value is WizardPage)
            {
                return this.IndexOf((WizardPage)value);
            }
            return -1;
        }

        void IList.Insert(int index, object value)
        {
            // Values that aren't WizardPage are ignored without error, unlike IList.Add and the
            // indexer setter, which throw.
            if (value is WizardPage)
            {
                this.Insert(index, (WizardPage)value);
            }
        }

        void IList.Remove(object value)
        {
            if (value is WizardPage)
            {
                this.Remove((WizardPage)value);
            }
        }

        public int IndexOf(WizardPage page)
        {
            return this.items.IndexOf(page);
        }

        public void Insert(int index, WizardPage page)
        {
            this.Add(page);
            // With pages [A,B] and Insert(0, C), C is added last and then moved, giving [C,A,B].
            this.MoveTo(page, index);
        }

        public void MoveTo(WizardPage page, int newIndex)
        {
            // The owner's child order changes first, then the list. The page is removed and
            // reinserted, so newIndex counts positions after removal: [A,B,C] with MoveTo(A,2)
            // gives [B,C,A]. If newIndex is past the remaining count, List.Insert throws after the
            // page has already left items.
            this.owner.Controls.SetChildIndex(page, newIndex);
            this.items.Remove(page);
            this.items.Insert(newIndex, page);
        }

        public void Remove(WizardPage page)
        {
            // Only removes the page from the owner's controls; items changes solely through
            // RemoveInternal.
            this.owner.Controls.Remove(page);
        }

        public void RemoveAt(int index)
        {
            // The list indexer checks index and throws ArgumentOutOfRangeException when it is out
            // of range.
            this.Remove(this.items[index]);
        }

        internal void RemoveInternal(WizardPage page)
        {
            this.items.Remove(page);
        }

        // Properties
        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }     
        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                // Returns the collection itself; IsSynchronized is false, so callers who need
                // locking use this object.
                return this;
            }
        }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // Non-page values throw ArgumentException; pages reach the typed setter, which
                // throws NotSupportedException.
                WizardPage page = value as WizardPage;
                if (page == null)
                {
                    throw new ArgumentException("value");
                }
                this[index] = page;
            }
        }

        public WizardPage this[int index]
        {
            get
            {
                return this.items[index];
            }
            set
            {
                // Replacing a page by index is never supported; use Remove and Insert instead.
                throw new NotSupportedException();
            }
        }


        // Fields
        private IList<WizardPage> items;
        private WizardControl owner;
    }
}
