#pragma warning disable 1587
/// <summary>
///   <para>Represents a collection of file attachments stored in a message.</para>
/// </summary>
/// <remarks><para>In order to work with the file attachments like in a collection you must read and configure in the parent components file attachment settings in the form of collection and then iterate through the collection items and get file attachments one-by-one by integer index in the collection list. The index is based on the zero origin style so the first file attachment has index <code>0</code> and other attachments are indexed following this way. You can change the index of file attachments in the collection by swapping them. In this case the properties of the file previously with the zero index will be accessible with the new index value.</para>
/// <para>You can remove all collection elements and sort them in the desired order as per the below available methods.</para>
/// <para>For your convenience the collection features the Count integer property which defines the number of elements in the collection.</para>
/// <para><b>Reading Support</b><br />The subcomponent introduces collections with a similar behavior. The common collection features include the following:</para>
/// <para>1. The state of item in the collection is controlled by the collection internally and cannot be changed by a user.<br />2. Access to collection items is made through the indexer and when iterating through the collection.<br />3. In all collections Count property is represented with type int.<br />4. Collections have the Clear method.</para></remarks>
#pragma warning restore 1587
public class sbx200ce : sbx200hv,  System.Collections.IList {
    /// <summary>
    ///   <para>Provides access to a collection item by index.</para>
    /// </summary>
    /// <remarks>The indexer provides access to an item with the given index in the collection. If a wrong index is supplied (less than 0 or greater than (<code>Count</code> - 1)), the corresponding exception is raised.
    ///   <para>Note that the collection index is 0-based and first_item_index = Low(TElFileAttachmentCollection) = 0.</para></remarks>
#pragma warning disable 1587
    /// <param name="index">Specifies the itemKey to retrieve.</param>
#pragma warning restore 1587
    protected internal sbx200g5 a(int index) {
        // The cast assumes the collection only ever holds attachment records.
        sbx200ce collection = this;
        sbx200g5 item = (sbx200g5) collection.g(index);
        return item;
    }

    public sbx200ce()
        : base() {
    }

    public override void a9() {
        base.a9();
    }
}
