/*
 * Records on this device which seeds have been unlocked. It stores an HMAC-SHA1 of each seed in a
 * comma-separated PlayerPrefs string under ProvisionKey, and it checks a seed by hashing it again
 * and looking for exactly the same text.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public class IAPManager : MonoBehaviour {

    public const string ProvisionKey = "Provisioned World";
    private const string key = "YOUR_PROVISION_HMAC_KEY";


    public string MoVendWorldProduct;

    public string MoVendAppId;
    public string MoVendAppKey;
    // Use this for initialization
    void Start() {

    }

    private string hash(string seed)
    {
        var bytes = System.Text.Encoding.UTF8.GetBytes(key);
        Debug.Log("Length of key is " + bytes.Length);
        var hmacsha1 = new System.Security.Cryptography.HMACSHA1(bytes);
        var hashBytes = hmacsha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(seed));
        // Base64 output never contains a comma, so splitting the stored list on commas cannot cut
        // a hash in two.
        var result = System.Convert.ToBase64String(hashBytes);
        return result;
    }

    public bool isProvisioned(string seed) {
        return Array.IndexOf(PlayerPrefs.GetString(ProvisionKey, string.Empty).Split(','), hash(seed)) >= 0;
    }

    public void provisionKey(string seed) {
        // The early return keeps a seed's hash from being added to the list twice.
        if (isProvisioned(seed)) return;

        string oldValue = PlayerPrefs.GetString(ProvisionKey, string.Empty);
        string additoin = hash(seed);
        oldValue = oldValue + "," + additoin;
        PlayerPrefs.SetString(ProvisionKey, oldValue);
        PlayerPrefs.Save();
    }

    public bool purchaseKey(string seed) {
        return false;
    }
}
