/*
 * Overrides ActionDecider to queue one attack into GMaction.action. With more than one enemy in
 * physical range it queues Attack1 on the first. Otherwise, given any enemy in magical range, it
 * queues Attack2 on the healthiest by PercHP or on a random one.
 */
using UnityEngine;
using System.Linq;
using System;
using Random = UnityEngine.Random;
using Object = System.Object;

public class NightmareAI : CharacterAI {


    #region functions

    public override void ActionDecider() {
        //ottengono personaggio
        //selezionan la posizione di attacco
        Vector2 posTarget = CharHexSS.GetBrotherDir(HexSideType.Back);

        if (EnemyInPhysicalRangeList.Count > 1) {
            GMaction.action.Add(new CharacterAction(EnemyInPhysicalRangeList[0].Pos, CharacterStateType.Attack1));
            return;
        }
        if (EnemyInMagicalRangeList.Count == 0) return;

        System.Random rand = new System.Random();
        // The upper bound is exclusive, so i runs from 0 to 100; 51 through 100, which is 50 of
        // 101 values, pick the highest PercHP target.
        int i = rand.Next(0, 100 + 1);
        if (i > 50) {
            posTarget = EnemyInMagicalRangeList.OrderByDescending(r => r.characterBase.characterStats.PercHP).First().Pos;
        } else {
            i = new System.Random().Next(0, EnemyInMagicalRangeList.Count);
            posTarget = EnemyInMagicalRangeList[i].Pos;
        }
        GMaction.action.Add(new CharacterAction(posTarget, CharacterStateType.Attack2));
    }

    #endregion
}
