/*
 * Reads, replaces or visits customer data; ForEachData passes a caller-supplied state object to
 * the callback, so callers can supply context without a closure.
 */
using System;
using GemBox.Presentation;

internal interface ICustomerDataStore
{
    CustomerDataCollectionData GetData();
    void SetData(CustomerDataCollectionData data);
    void ForEachData(Action<CustomerDataCollectionData, object> action, object state);
}
