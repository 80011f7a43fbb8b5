/*
 * Makes a panel whose intro waits a tenth of a second and then reveals every direct child; holding
 * Submit during a skippable intro cuts it short with a fade from white.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuPanelScript : PanelScript
{
    protected override void InitializeSpecific()
    {
    }

    protected override IEnumerator Sequence()
    {
        Debug.Log("[" + GetType().Name + "] Sequence().");
        sequenceInProgress = true;
        yield return new WaitForSeconds(0.1f);
        SkipSequence();
    }

    public override void SkipSequence()
    {
        Debug.Log("[" + GetType().Name + "] SkipSequence().");
        // Only direct children are switched on; deeper descendants keep their own active state.
        foreach (Transform tm in transform)
        {
            tm.gameObject.SetActive(true);
        }
        sequenceInProgress = false;
        sequenceRanOnce = true;
    }

    protected override void Update()
    {
        if (sequenceInProgress == true && sequenceSkippable == true && Input.GetButton("Submit"))
        {
            // The string form matches StartSequence's StartCoroutine("Sequence"), so the running
            // intro halts before SkipSequence reveals the children.
            StopCoroutine("Sequence");
            InterfaceScript.instance.fade.Fade("FadeFromWhite");
            SkipSequence();
        }
    }
}
