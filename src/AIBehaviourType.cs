/*
 * Holds three AI personality weights. SetValues rolls each at random, snaps it to one of three
 * levels and returns the same instance so it can be chained.
 */
using UnityEngine;

[System.Serializable]
public class AIBehaviourType {

    public float Strategy;
    public float Bravery;
    public float Comradery;
    public bool RandomValues;

    public AIBehaviourType() {

    }
    public AIBehaviourType SetValues() {

        Strategy = Random.Range(1f, 2f);
        Bravery = Random.Range(1f, 2f);
        Comradery = Random.Range(1f, 2f);

        // Buckets the roll: below 1.3 gives 1, 1.3 through 1.7 gives 1.5, above 1.7 gives 2; for
        // example 1.42 becomes 1.5.
        Strategy = Strategy >= 1f && Strategy < 1.3f ? 1 : Strategy >= 1.3f && Strategy <= 1.7f ? 1.5f : 2;
        Bravery = Bravery >= 1f && Bravery < 1.3f ? 1 : Bravery >= 1.3f && Bravery <= 1.7f ? 1.5f : 2;
        Comradery = Comradery >= 1f && Comradery < 1.3f ? 1 : Comradery >= 1.3f && Comradery <= 1.7f ? 1.5f : 2;
        return this;
    }

}
