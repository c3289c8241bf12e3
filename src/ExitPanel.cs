/*
 * Plain holder of yes and no button references for an exit prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitPanel {
    public Button YesButton;
    public Button NoButton;
}
