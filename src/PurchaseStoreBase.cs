/*
 * Keeps purchase flags and numeric settings in an in-memory table keyed by id, together with a
 * running purchase count. Persistence is left to empty protected hooks that subclasses override.
 * prepareCache seeds each configured IAP id as not purchased, and initPurchases recounts purchases
 * from the cache.
 */
using Boo.Lang;
using System;
using System.Collections;
using SimpleJSON;
using UnityScript.Lang;

[Serializable]
public class PurchaseStoreBase : PurchaseStore
{
    protected Hashtable cache;
    protected int purchases;
    protected string segment;
    private ConfigStore configStore;

    public PurchaseStoreBase(ConfigStore configStore) {
        this.configStore = configStore;
    }

    protected virtual void prepareCache() {
        cache = new Hash();
        purchases = 0;
        foreach(string id in AppConfig.IAPIds.Values) {
            cache[id] = false;
        }
    }

    protected virtual void initPurchases() {
        purchases = 0;
        foreach(string id in AppConfig.IAPIds.Values) {
            if(Convert.ToBoolean(cache[id]))
                purchases++;
        }
        savePurchases();
    }

    public virtual void purchase(string id) {
        // A missing entry counts as not purchased, so purchase stores and counts it. Repeating the
        // call on an owned id changes nothing.
        if(!true.Equals(cache[id])) {
            cache[id] = true;
            storePurchaseOnDevice(id);
            addPurchase();
        }
    }

    public virtual void remove(string id) {
        // An id with no entry still passes this check. removePurchase clamps the count at zero.
        if(!false.Equals(cache[id])) {
            cache[id] = false;
            deletePurchaseFromDevice(id);
            removePurchase();
        }
    }

    protected virtual bool isPurchase(string id) {
        return AppConfig.IAPIds.ContainsValue(id);
    }

    public virtual bool isPurchased(string id) {
        // Expects the id to hold a bool, which prepareCache provides for every configured IAP id.
        return (bool)cache[id];
    }

    public virtual object purchaseMade {
        get {
            return purchases > 0;
        }
    }

    protected virtual void addPurchase() {
        purchases++;
        savePurchases();
    }

    protected virtual void removePurchase() {
        purchases--;
        if(purchases < 0)
            purchases = 0;
        savePurchases();
    }

    protected virtual void savePurchases() {
    }

    public virtual void saveUserSegment(string segment) {
    }

    public virtual double retrieveSetting(string id) {
        // Entries that are false, missing or zero read as 0. Any other value is converted, so a
        // stored 3.0 reads back as 3.
        return !Convert.ToBoolean(cache[id]) ? 0 : Convert.ToDouble(cache[id]);
    }

    public virtual void storeSetting(string id, double value) {
        // Writes to the device only when the value changed. forceStoreSetting always writes.
        if(!value.Equals(cache[id])) {
            cache[id] = value;
            storeSettingOnDevice(id, value);
        }
    }

    public virtual void forceStoreSetting(string id, double value) {
        cache[id] = value;
        storeSettingOnDevice(id, value);
    }

    protected virtual void storeSettingOnDevice(string id, double value) {
    }

    protected virtual void storePurchaseOnDevice(string id) {
    }

    protected virtual void deletePurchaseFromDevice(string id) {
    }

    public virtual void resetAllPurchases() {
        purchases = 0;
        savePurchases();
        segment = string.Empty;
        saveUserSegment(string.Empty);
        foreach(string id in AppConfig.IAPIds.Values) {
            cache[id] = false;
            deletePurchaseFromDevice(id);
        }
    }

    /// <summary>
    /// True only while the purchase count is zero.
    /// </summary>
    public virtual object isFirstPurchaseMade {
        get {
            return purchases == 0;
        }
    }

    public virtual object userSegment {
        get {
            return segment;
        }
    }
}
