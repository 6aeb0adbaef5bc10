/*
 * Tracks the player's mana with an equipment-adjusted maximum and recovery rate, and shows it as
 * ten icons. Outside exploring mode, Start loads saved values and a once-per-second Recovery loop
 * regenerates mana and clamps any excess. In exploring mode, mana is set very high and
 * AddjustCurrentMana ignores all changes.
 */
using UnityEngine;
using System.Collections;

public class PlayerMana : MonoBehaviour {
    public GameObject[] manaIcons;
    public InvEquipment equipment;
    private bool exploringMode {
        get {
            return TerrainLoader.Exploring;
        }
    }
    public float maxMana {
        get {
            return equipment.ApplyStats (InvStat.Identifier.Mana, _maxMana);
        }
    }
    public float manaRecoverySpeed {
        get {
            return equipment.ApplyStats (InvStat.Identifier.ManaRecover, _manaRecoverySpeed);
        }
    }
    public float _maxMana=100.0f;
    public float curMana=100.0f;
    public float _manaRecoverySpeed=1.0f;

    void Start ()
    {
        if (exploringMode)
        {
            curMana = 100000;
            _maxMana = 100000;
        }
        if (!exploringMode)
        {
            curMana = PlayerPrefs.GetFloat("Current Mana", 100.0f);
            _maxMana = PlayerPrefs.GetFloat("Max Mana", 100.0f);
            StartCoroutine(Recovery());
        } 
    }
    IEnumerator Recovery ()
    {
        while (true) {
            yield return new WaitForSeconds (1);
            if (curMana < maxMana) {
                AddjustCurrentMana (manaRecoverySpeed);
            }
            // This catches a maximum that shrank, for example through equipment stats. Mana is cut
            // back and the icons are redrawn.
            if (curMana > maxMana) {
                curMana = maxMana;
                AddjustCurrentMana(0);
            }
        }
    }
    public void AddjustCurrentMana (float adj)
    {
        if (exploringMode)
            return;
        curMana += adj;
        if (curMana < 0) {
            curMana = 0;
        }
        float maxMp = maxMana;
        if (maxMp < 1f) {
            maxMp = 1f;
        }
        // Like the hearts, ten icons map to tenths of the maximum, with a floor of 1 avoiding
        // division by zero. manaIcons needs at least 10 entries.
        int idx = (int)(curMana * 10 / maxMp);
        for (var i = 0; i < 10; i++) {
            manaIcons [i].SetActiveRecursively (i <= idx);
        }
    }
    public void AddjustMaxMana(float adj)
    {
        _maxMana += adj;
        curMana = maxMana;
        AddjustCurrentMana(0);
    }
    public void AddjustManaRecoverySpeed(float adj)
    {
        _manaRecoverySpeed += adj;
    }
}
