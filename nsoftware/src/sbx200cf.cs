#pragma warning disable 1587
/// <summary>
///   <para>Represents a collection of recipients (senders) stored in a message.</para>
/// </summary>
/// <remarks><para>In order to work with the recipients like in a collection you must read and configure in the parent components recipient settings in the form of collection and then iterate through the collection items and get users one-by-one by integer index in the collection list. The index is based on the zero origin style so the first recipient has index 0 and other recipients are indexed following this way. You can change the index of recipients in the collection by swapping them. In this case the properties of the recipient previously with the zero index will be accessible with the new index value.</para>
/// <para>You can install, get, swap and remove the collection users as per the below available methods and sort them in the desired order.</para>
/// <para>For your convenience the collection features the Count integer property which defines the number of elements in the collection.</para>
/// <para><b>Reading Support</b><br />The subcomponent introduces collections with a similar behavior. The common collection features include the following:</para>
/// <para>1. The state of item in the collection is controlled by the collection internally and cannot be changed by a user.<br />2. Access to collection items is made through the indexer and when iterating through the collection.<br />3. In all collections Count property is represented with type int.<br />4. Collections have the Clear method.</para></remarks>
#pragma warning restore 1587
public class sbx200cf : sbx200hv,  System.Collections.IList {
#pragma warning disable 1591
    /// <summary>
    /// Internal typed access. The cast assumes every item is a recipient record.
    /// </summary>
    protected internal sbx200ch a(int index) {
        sbx200cf collection = this;
        sbx200ch item = (sbx200ch) collection.g(index);
        return item;
    }

    public sbx200cf()
        : base() {
    }

    public override void a9() {
        base.a9();
    }

    /// <summary>
    ///   <para>Provides access to a collection item by index.</para>
    /// </summary>
    /// <remarks>The indexer provides access to an item with the given index in the collection. If a wrong index is supplied (less than 0 or greater than (<code>Count</code> - 1)), the corresponding exception is raised.
    ///   <para>Note that the collection index is 0-based and first_item_index = Low(TElRecipientCollection) = 0.</para></remarks>
#pragma warning disable 1587
    /// <param name="index">Specifies the item Key to retrieve.</param>
#pragma warning restore 1587
    [System.Runtime.CompilerServices.SpecialName]
    public sbx200ch b(int index) {
        // Public indexer that forwards to the typed accessor, so out-of-range handling stays the
        // same in both.
        sbx200cf collection = this;
        return collection.a(index);
    }
}
