using UnityEngine;

/// <summary>
/// Settings asset, loaded by GuiManager from the resource managerVarsContainer.
/// </summary>
public class managerVars : ScriptableObject
{
    public string rateButtonUrl;
}
