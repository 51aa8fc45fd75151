/// <summary>
/// One deserialized tutorial entry; ChangeText shows the text of the entry whose TutorialEnumerator
/// matches the current step.
/// </summary>
public class Tutorial1Text
{
    public Tutorial1Type TutorialEnumerator;
    public string TutorialEnumeratorText;

    public Tutorial1Text()
    {
    }

    public Tutorial1Text(Tutorial1Type tutorialEnumerator, string tutorialEnumeratorText)
    {
        TutorialEnumerator = tutorialEnumerator;
        TutorialEnumeratorText = tutorialEnumeratorText;
    }
}
