using System;

/// <summary>
/// Contains the data required to display the UI.
/// The UI subscribes to updates of the Model
/// The UI liberally modifies the Model
/// Modifying the Model triggers updates with the UI
/// </summary>
[Serializable]
public class Model
{
}
