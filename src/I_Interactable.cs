/// <summary>
/// Contract for objects the player can trigger through the action key.
/// </summary>
public interface I_Interactable
{
    void Interact();
}
