/*
 * Presents an IList of sbx200gu items as a list of UserAccount objects. Writes unwrap UserAccount
 * values to sbx200gu, while reads and enumeration wrap items back into UserAccount. A read-only
 * flag makes every mutating member throw NotSupportedException. GetUnderlyingObject returns the
 * backing sbx200bn when there is one.
 */
using nsoftware.ZalreNo;
using System;
using System.Collections;

namespace nsoftware.ZalreNo {
/// <summary>Provides a strongly typed, wrapper collection for UserAccount objects.</summary>
public sealed class UserAccountList : ICloneable, IList {
    private IList m_List;
    private sbx200bn m_ListObj;
    private Boolean readOnly;

    public UserAccountList() {
        m_ListObj = new sbx200bn();
        m_List = m_ListObj;
        this.readOnly = false;
    }

    /// <summary>
    /// No sbx200bn is kept, so GetUnderlyingObject returns null; Clone builds its copies this way.
    /// </summary>
    internal UserAccountList(IList list, Boolean readOnly) {
        m_ListObj = null;
        m_List = list;
        this.readOnly = readOnly;
    }

    /// <summary>
    /// The unused int only selects this overload, which also keeps list as the underlying object.
    /// </summary>
    internal UserAccountList(sbx200bn list, Boolean readOnly, int dummy) {
        m_ListObj = list;
        m_List = list;
        this.readOnly = readOnly;
    }

    internal object GetUnderlyingObject() {
        return m_ListObj;
    }

    public int Add(object value) {
        if (this.readOnly)
            throw new NotSupportedException("Operation prohibited: list is read-only.");

        return m_List.Add(UnwrapHelper(value));
    }

    public bool Contains(object value) {
        return(m_List.Contains(UnwrapHelper(value)));
    }

    public int IndexOf(object value) {
        return(m_List.IndexOf(UnwrapHelper(value)));
    }

    public void Insert(int index, object value) {
        if (this.readOnly)
            throw new NotSupportedException("Operation prohibited: list is read-only.");

        m_List.Insert(index, UnwrapHelper(value));
    }

    Object IList.this[int index] {
        get { return(WrapHelper(m_List[index])); }
        set { if (this.readOnly)
            throw new NotSupportedException("Operation prohibited: list is read-only.");
            m_List[index] = UnwrapHelper(value); }
    }

    public void Remove(object value) {
        if (this.readOnly)
            throw new NotSupportedException("Operation prohibited: list is read-only.");

        m_List.Remove(UnwrapHelper(value));
    }

    /// <summary>
    /// Stops silently once the array is full instead of throwing. With 5 items, an array of length
    /// 3 and index 1, only the first 2 items are copied.
    /// </summary>
    public void CopyTo(Array array, int index) {
        IEnumerator e = m_List.GetEnumerator();
        while(e.MoveNext() && index < array.Length)
            array.SetValue(WrapHelper(e.Current), index++);
    }

    /// <summary>
    /// The enumerator calls this without a null check, so a null item there reaches the UserAccount
    /// constructor. An item that is neither UserAccount nor sbx200gu throws InvalidCastException.
    /// </summary>
    private static object Wrap(object o) {
        if (o is UserAccount)
            return o;

        return new UserAccount((sbx200gu)o);
    }

    /// <summary>
    /// Accepts either a UserAccount or a raw sbx200gu, so Add, Insert, Contains, IndexOf and Remove
    /// take both.
    /// </summary>
    private static object Unwrap(object o) {
        if (o is sbx200gu)
            return o;

        return((UserAccount)o).Unwrap();
    }

    private object WrapHelper(object o) {
        if (o != null)
            return Wrap(o);

        return null;
    }

    private object UnwrapHelper(object o) {
        if (o != null)
            return Unwrap(o);

        return null;
    }

    public int Count {
        get { return m_List.Count; }
    }

    public bool IsSynchronized {
        get { return m_List.IsSynchronized; }
    }

    public object SyncRoot {
        get { return m_List.SyncRoot; }
    }

    /// <summary>
    /// Adds clones rather than the originals; on a read-only list the first Add throws before
    /// anything is added.
    /// </summary>
    public void AddRange(UserAccountList coll) {
        foreach(UserAccount stc in coll) {
            this.Add((UserAccount)stc.Clone());
        }
    }

    public void Clear() {
        if (this.readOnly)
            throw new NotSupportedException("Operation prohibited: list is read-only.");

        m_List.Clear();
    }

    public bool IsFixedSize {
        get { return m_List.IsFixedSize; }
    }

    public bool IsReadOnly {
        get { return readOnly; }
    }

    public void RemoveAt(int index) {
        if (this.readOnly)
            throw new NotSupportedException("Operation prohibited: list is read-only.");

        m_List.RemoveAt(index);
    }

    public UserAccount this[int index] {
        get { return((UserAccount)WrapHelper(m_List[index])); }
        set { if (this.readOnly)
            throw new NotSupportedException("Operation prohibited: list is read-only.");
            m_List[index] = UnwrapHelper(value); }
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return new sbx200gg(m_List.GetEnumerator(), new sbx200gf(Wrap));
    }

    /// <summary>
    /// Copies each element's Clone into a new sbx200gh and keeps the read-only flag; the copy has
    /// no underlying sbx200bn.
    /// </summary>
    public object Clone() {
        sbx200gh l = new sbx200gh();
        for (int i = 0; i < this.Count; i++)
            l.Add(this[i].Clone());

        return new UserAccountList(l, readOnly);
    }
}


}
