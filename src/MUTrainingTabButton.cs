/*
 * Tab button holding which training type it selects.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUTrainingTabButton : MUUITabButtonBase
{
    public TrainingType trainingtype;

    public enum TrainingType
    {
        Self,
        Kouenn,
    }
}
