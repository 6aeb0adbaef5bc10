/*
 * Shows the player's character sheet and spends skill points on upgrades. CollectStats reads live
 * values from the health, mana, experience, motor, weapon, bow, loot and day-time components. It
 * turns them into localized label text and tints the upgrade buttons by whether a point can be
 * spent. Each level-up method checks that at least one skill point remains, and for loot, walk and
 * fly that the stat is under its cap. It then raises one stat, spends exactly one point and calls
 * CollectStats so the sheet shows the new values at once.
 */
using UnityEngine;

public class StatsCollector : MonoBehaviour
{
    public PlayerHealth health;
    public Experience experience;
    public PlayerMana mana;
    public CharacterMotor motor;
    public SwordAttack[] swordAttacks;
    public MagicAttack[] magicAttacks;
    public Arrow arrow;
    public BlockLoot loot;
    public Bow bow;
    public DayTimeManager time;
    public InvEquipment equipment;
    public UILabel currentLevel;
    public UILabel healthStats;
    public UILabel experienceStats;
    public UILabel manaStats;
    public UILabel flySpeedStats;
    public UILabel swordAttackStats;
    public UILabel magicAttackStats;
    public UILabel bowAttackStats;
    public UILabel skillPointsStats;
    public UILabel lootStats;
    public UILabel controlStats;
    public UILabel bowStats;
    public UILabel breathStats;
    public UILabel daysPassed;
    public UIWidget[] buttons;
    public UIWidget[] lootButtons;
    public UIWidget[] walkButtons;
    public UIWidget[] flyButtons;
    public Color activeColor;
    public Color notActiveColor;

    /// <summary>
    /// Effective loot distance is the base value in _colliderSize passed through
    /// equipment.ApplyStats for the LootDistance stat. The label shows this value, while the loot
    /// cap checks test the base value.
    /// </summary>
    public float colliderSize
    {
        get { return equipment.ApplyStats(InvStat.Identifier.LootDistance, _colliderSize); }
    }

    /// <summary>
    /// Base loot distance, raised by LootSkillLevelUp in steps of 0.1 and capped at 6.
    /// </summary>
    public float _colliderSize;

    /// <summary>
    /// Rebuilds every stats label and button tint from current component values, so it must run
    /// again after any stat change; each level-up method calls it itself.
    /// </summary>
    void CollectStats()
    {
        // F1 keeps one decimal place, so 12.34 shows as "12.3". Sword and magic damage show only
        // the first entry of each array, and the level-up methods raise every entry by the same
        // amount.
        string hpValue = health.curHealth.ToString("F1");
        string maxHpValue = health.maxHealth.ToString("F1");
        string maxBreathValue = health.maxBreath.ToString("F1");
        string manaValue = mana.curMana.ToString("F1");
        string maxManaValue = mana.maxMana.ToString("F1");
        string flySpeedValue = motor._flySpeed.ToString("F1");
        string SwordAttackValue = swordAttacks[0].damage.ToString("F1");
        string MagicAttackValue = magicAttacks[0].damage.ToString("F1");
        string BowAttackValue = arrow.damage.ToString("F1");
        string LootDistanceValue = colliderSize.ToString("F1");
        string WalkspeedValue = motor._maxForwardSpeed.ToString("F1");
        string ShootpowerValue = bow.force.ToString("F1");


        // The bracketed hex codes are inline colour tags read by the label: the value after
        // [00FF00] is drawn green and the hint after [FF0000] red. Language.Get supplies the
        // localized caption for each key.
        currentLevel.text = Language.Get("Level") + " [00FF00]" + experience.curLvl;
        experienceStats.text = Language.Get("Experience") + " [00FF00]" + experience.curExp + " / " + experience.maxExp;
        healthStats.text = Language.Get("Health") + " [00FF00]" + hpValue + " / " + maxHpValue + " [FF0000] " + Language.Get("Click_For_Hint");
        breathStats.text = Language.Get("Breath") + " [00FF00]" + maxBreathValue + " [FF0000] " + Language.Get("Click_For_Hint");
        manaStats.text = Language.Get("Mana") + " [00FF00]" + manaValue + " / " + maxManaValue + " [FF0000] " + Language.Get("Click_For_Hint");
        flySpeedStats.text = Language.Get("Fly_Speed") + " [00FF00]" + flySpeedValue + " [FF0000] " + Language.Get("Click_For_Hint");
        swordAttackStats.text = Language.Get("Sword_Damage") + " [00FF00]" + SwordAttackValue + " [FF0000] " + Language.Get("Click_For_Hint");
        magicAttackStats.text = Language.Get("Magic_Damage") + " [00FF00]" + MagicAttackValue + " [FF0000] " + Language.Get("Click_For_Hint");
        bowAttackStats.text = Language.Get("Arrow_Damage") + " [00FF00]" + BowAttackValue + " [FF0000] " + Language.Get("Click_For_Hint");
        skillPointsStats.text = Language.Get("Skill_Points") + " [00FF00]" + experience.skillPoints;
        lootStats.text = Language.Get("Loot_Distance") + " [00FF00]" + LootDistanceValue + " [FF0000] " + Language.Get("Click_For_Hint");
        controlStats.text = Language.Get("Walk_Speed") + " [00FF00]" + WalkspeedValue + " [FF0000] " + Language.Get("Click_For_Hint");
        bowStats.text = Language.Get("Bow_Shoot_Force") + " [00FF00]" + ShootpowerValue + " [FF0000] " + Language.Get("Click_For_Hint");
        daysPassed.text = Language.Get("Days_Passed") + " [00FF00]" + time.daysPassed;

        // General buttons light up while one or more skill points remain; the loops below also
        // test each capped stat's limit, matching the guard in its level-up method.
        foreach (var obj in buttons)
        {
            if (experience.skillPoints > 0)
            {
                obj.color = activeColor;
            }
            else
            {
                obj.color = notActiveColor;
            }
        }

        foreach (var obj in lootButtons)
        {
            // Loot upgrades stop once the base distance reaches 6. For example, 5.95 passes the
            // check and becomes 6.05, after which this button dims.
            if (experience.skillPoints > 0 && _colliderSize < 6)
            {
                obj.color = activeColor;
            }
            else
            {
                obj.color = notActiveColor;
            }
        }

        foreach (var obj in walkButtons)
        {
            // Walk upgrades are offered only while forward speed is under 10.
            if (experience.skillPoints > 0 && motor.movement.maxForwardSpeed < 10)
            {
                obj.color = activeColor;
            }
            else
            {
                obj.color = notActiveColor;
            }
        }

        foreach (var obj in flyButtons)
        {
            // Fly upgrades are offered only while fly speed is under 15.
            if (experience.skillPoints > 0 && motor.flying.flySpeed < 15)
            {
                obj.color = activeColor;
            }
            else
            {
                obj.color = notActiveColor;
            }
        }
    }

    void BreathSkillLevelUp()
    {
        if (experience.skillPoints > 0)
        {
            // Adds one to the base maximum breath, with no cap.
            health._maxBreath += 1;
            experience.skillPoints -= 1;
            CollectStats();
        }
    }

    void LootSkillLevelUp()
    {
        if (experience.skillPoints > 0 && _colliderSize < 6)
        {
            _colliderSize = _colliderSize + 0.1f;
            experience.skillPoints -= 1;
            CollectStats();
        }
    }

    void FlySkillLevelUp()
    {
        if (experience.skillPoints > 0 && motor.flying.flySpeed < 15)
        {
            motor.flying.flySpeed = motor.flying.flySpeed + 0.1f;
            experience.skillPoints -= 1;
            CollectStats();
        }
    }

    void HealthLevelUp()
    {
        if (experience.skillPoints > 0)
        {
            // SendMessage runs the receiver on the object tagged Player before returning, so
            // CollectStats below already sees the raised maximum.
            GameObject.FindWithTag("Player").SendMessage("HealthLevelUp", 10);      
            experience.skillPoints -= 1;
            CollectStats();
        }
    }

    void ManaLevelUp()
    {
        if (experience.skillPoints > 0)
        {
            // Same message pattern as HealthLevelUp, passing 10f to AddjustMaxMana.
            GameObject.FindWithTag("Player").SendMessage("AddjustMaxMana", 10f);
            experience.skillPoints -= 1;
            CollectStats();
        }
    }


    void SwordAttackLevelUp()
    {
        if (experience.skillPoints > 0)
        {
            // One point raises every sword attack in the array by 1, not just the first one shown
            // on the sheet.
            foreach (var attack in swordAttacks)
            {
                attack.damage = attack.damage + 1;
            }
            experience.skillPoints -= 1;
            CollectStats();
        }
    }

    void MagicAttackLevelUp()
    {
        if (experience.skillPoints > 0)
        {
            foreach (var attack in magicAttacks)
            {
                attack.damage = attack.damage + 1;
            }
            experience.skillPoints -= 1;
            CollectStats();
        }
    }

    void BowAttackLevelUp()
    {
        if (experience.skillPoints > 0)
        {
            // Arrow damage grows by 0.5 per point, uncapped.
            arrow.damage = arrow.damage + 0.5f;
            experience.skillPoints -= 1;
            CollectStats();
        }
    }

    void BowShootPowerLevelUp()
    {
        if (experience.skillPoints > 0)
        {
            // Bow force grows by 5 per point, uncapped.
            bow.force = bow.force + 5;
            experience.skillPoints -= 1;
            CollectStats();
        }
    }

    void MoveSpeedLevelUp()
    {
        // Only forward speed is tested against the cap of 10. The sideways and backward limits
        // grow by a slightly smaller step alongside it, so after ten points forward speed is up by
        // 1.0 and the others by about 0.8.
        if (experience.skillPoints > 0 && motor.movement.maxForwardSpeed < 10)
        {
            motor.movement.maxForwardSpeed = motor.movement.maxForwardSpeed + 0.1f;
            motor.movement.maxSidewaysSpeed = motor.movement.maxSidewaysSpeed + 0.080000006f;
            motor.movement.maxBackwardsSpeed = motor.movement.maxBackwardsSpeed + 0.080000006f;
            experience.skillPoints -= 1;
            CollectStats();
        }
    }
}
