/*
 * Pairs one Tutorial3Type step with its text; Tutorial3 loads a list of these and shows the entry
 * matching its current step.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Tutorial3Text
{
    public Tutorial3Type TutorialEnumerator;
    public string TutorialEnumeratorText;

    public Tutorial3Text()
    {

    }

    public Tutorial3Text(Tutorial3Type tutorialEnumerator, string tutorialEnumeratorText)
    {
        TutorialEnumerator = tutorialEnumerator;
        TutorialEnumeratorText = tutorialEnumeratorText;
    }
}
