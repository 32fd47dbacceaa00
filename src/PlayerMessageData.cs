/*
 * A message record whose constructor creates an empty data Hashtable, so data is not null unless
 * it is reassigned.
 */
using System.Collections;

public class PlayerMessageData
{
    public string target { get; set; }
    public string eventType { get; set; }
    public int index { get; set; }
    public string timestamp { get; set; }
    public Hashtable data { get; set; }

    public PlayerMessageData()
    {
        this.data = new Hashtable();
    }
}
