/*
 * A Hashtable passed down the tree on every tick as shared key-value storage.
 */
using System.Collections;

public class Blackboard : Hashtable
{
}
