/// <summary>
/// The parameters handed to a LevelMessageHandler with its callback message name. No message
/// carries any yet.
/// </summary>
public class MessageParameters
{
}
