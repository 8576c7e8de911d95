/*
 * A serializable record of a ring's name, shape text, and lists of metals and minerals used; the
 * constructor starts both lists empty.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ring
{
    public string ringName;
    public string shape;  
    public List<string> metalsUsed;
    public List<string> mineralsUsed;

    public Ring(string name)
    {
        ringName = name;
        metalsUsed = new List<string>();
        mineralsUsed = new List<string>();
    }
}
