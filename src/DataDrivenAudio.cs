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

    public void SetCharacterLife(CharacterType Ct, float Hp, int HpPerc)
    {
      
    }

    public void WhoIsActing(CharacterType whoIsActionCt)
    {
        WhoIsActionCt = whoIsActionCt;
    }
}
