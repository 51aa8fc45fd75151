using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataDrivenAudio : MonoBehaviour
{
    /// <summary>
    /// Points to the instance that woke most recently.
    /// </summary>
    public static DataDrivenAudio CurrentDataDrivenAudio;

    public List<CharacterBase> Enemy = new List<CharacterBase>();
    public List<CharacterBase> Player = new List<CharacterBase>();
    public float HpSoldierP1;
    public float HpTricksterP1;
    public float HpHealerP1;
    public float HpMysticP1;

    public float HpSoldierEnemy;
    public float HpTricksterEnemy;
    public float HpHealerEnemy;
    public float HpMysticEnemy;

    public int HpPercSoldierP1;
    public int HpPercTricksterP1;
    public int HpPercHealerP1;
    public int HpPercMysticP1;

    public int HpPercSoldierEnemy;
    public int HpPercTricksterEnemy;
    public int HpPercHealerEnemy;
    public int HpPercMysticEnemy;
    public CharacterType WhoIsActionCt;


    private void Awake()
    {
      CurrentDataDrivenAudio = this;
    }

    // Update is called once per frame
    private void Update()
    {
        // Splits the characters once the game manager has any. Side p1 goes to Player and every
        // other side goes to Enemy. The fill runs only while Player is empty, so characters added
        // after it are not picked up.
        if (GameManagerScript.CurrentGameManager != null)
            if (GameManagerScript.CurrentGameManager.ListOfCharacters.Count > 0)
                if (Player.Count == 0)
                {
                    Player.AddRange(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.PlayerType == Players.p1).ToList());
                    Enemy.AddRange(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => !(r.PlayerType == Players.p1)).ToList()); ;
                }
    }

    /// <summary>
    /// Called by a unit's CharacterStats when its life is set or changes (Hp and HpPerc are that
    /// unit's). The caller does not name its side, and a side may field two units of one class (a
    /// Vessel and a monster), so the class's life is summed per side from the units in Player and
    /// Enemy: the Hp fields get the HP, the HpPerc fields its percentage of the base HP.
    /// </summary>
    public void SetCharacterLife(CharacterType Ct, float Hp, int HpPerc)
    {
        switch (Ct)
        {
            case CharacterType.Soldier:
                HpSoldierP1 = Life(Player, Ct, out HpPercSoldierP1);
                HpSoldierEnemy = Life(Enemy, Ct, out HpPercSoldierEnemy);
                break;
            case CharacterType.Trickster:
                HpTricksterP1 = Life(Player, Ct, out HpPercTricksterP1);
                HpTricksterEnemy = Life(Enemy, Ct, out HpPercTricksterEnemy);
                break;
            case CharacterType.Healer:
                HpHealerP1 = Life(Player, Ct, out HpPercHealerP1);
                HpHealerEnemy = Life(Enemy, Ct, out HpPercHealerEnemy);
                break;
            case CharacterType.Mystic:
                HpMysticP1 = Life(Player, Ct, out HpPercMysticP1);
                HpMysticEnemy = Life(Enemy, Ct, out HpPercMysticEnemy);
                break;
        }
    }

    float Life(List<CharacterBase> side, CharacterType Ct, out int HpPerc)
    {
        List<CharacterStats> stats = side.Where(r => r.characterType == Ct).Select(r => r.characterStats).ToList();
        float hp = stats.Sum(r => Mathf.Max(r.HP, 0));
        float baseHp = stats.Sum(r => r.BaseHP);
        HpPerc = baseHp == 0 ? 0 : (int)(hp * 100 / baseHp);
        return hp;
    }

    public void WhoIsActing(CharacterType whoIsActionCt)
    {
        WhoIsActionCt = whoIsActionCt;
    }
}
