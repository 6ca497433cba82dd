// Stand-in for the host modelling tool's COM interop (namespace EA).
// Collection: a list of model objects read from the model file; AddNew/Delete/Refresh act on its rows.
using System;
using System.Collections;
using System.Collections.Generic;

namespace EA
{
    // Implemented by the objects a collection can delete from the model file.
    internal interface IStored
    {
        void DeleteStored();
        string StoredName { get; }
    }

    public class Collection : IEnumerable
    {
        private readonly Func<IEnumerable<object>> load;
        private readonly Func<string, string, object> add;
        private readonly Action<object> remove;
        private List<object> items;

        internal Collection(Func<IEnumerable<object>> load, Func<string, string, object> add = null, Action<object> remove = null)
        {
            this.load = load;
            this.add = add;
            this.remove = remove;
        }

        internal static Collection Of(IEnumerable<object> fixedItems)
        {
            var l = new List<object>(fixedItems);
            return new Collection(() => l);
        }

        private List<object> Items
        {
            get { if (items == null) items = new List<object>(load()); return items; }
        }

        public short Count { get { return (short)Items.Count; } }

        public dynamic GetAt(short index)
        {
            if (index < 0 || index >= Items.Count) throw new IndexOutOfRangeException("Index out of bounds");
            return Items[index];
        }

        public dynamic GetByName(string name)
        {
            foreach (var o in Items)
                if (o is IStored s && s.StoredName == name) return o;
            return null;
        }

        // The new object is written by its Update(); it is in the collection after Refresh().
        public dynamic AddNew(string name, string type)
        {
            if (add == null) throw new InvalidOperationException("This collection does not accept new items");
            return add(name, type);
        }

        public void Delete(short index)
        {
            var o = GetAt(index);
            if (remove != null) remove(o);
            else if (o is IStored s) s.DeleteStored();
            // As in the host, the collection keeps its items (and their indexes) until Refresh().
        }

        public void DeleteAt(short index, bool refresh)
        {
            Delete(index);
            if (refresh) Refresh();
        }

        public void Refresh() { items = null; }

        public IEnumerator GetEnumerator() { return new List<object>(Items).GetEnumerator(); }
    }
}
