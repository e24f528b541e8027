/*
 * Empty message type passed to Broadcaster listeners.
 */
using UnityEngine;

public class Notification
{

}
