/*
 * Pairs one Tutorial2Type step with its display text; the parameterless constructor lets
 * XmlSerializer build instances before filling the fields.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Tutorial2Text
{
    public Tutorial2Type TutorialEnumerator;
    public string TutorialEnumeratorText;

    public Tutorial2Text()
    {

    }

    public Tutorial2Text(Tutorial2Type tutorialEnumerator, string tutorialEnumeratorText)
    {
        TutorialEnumerator = tutorialEnumerator;
        TutorialEnumeratorText = tutorialEnumeratorText;
    }
}
