/*
 * A serializable event record: a type, a key that picks the action, a command string and a count.
 */
using System;
using UnityEngine;

[Serializable]
public class GlobalEvent {

	public GlobalEventType Type;
	public GlobalEventKey Key;
	public string Command;
	public int Count;

	public GlobalEvent(GlobalEventType type, GlobalEventKey key, string command="",int count = 0)
	{
		this.Type = type;
		this.Key = key; 
		this.Command = command;
		this.Count = count;
	}
} 
