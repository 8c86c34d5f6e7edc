/*
 * One achievement, read from one node of the achievements file, with attributes Id, Order, Name,
 * Description, Icon (a Sprite path under Resources) and Locked (whether it starts locked).
 */
using UnityEngine;
using System.Xml;

public class Achievement {
    public int Id { get; private set; }
    public int Order { get; private set; }
    public string Name { get; private set; }
    public string Description { get; private set; }
    public Sprite Icon { get; private set; }
    public bool IsLocked { get; private set; }

    public Achievement(XmlNode node) {
        Id = int.Parse(node.Attributes["Id"].Value);
        Order = int.Parse(node.Attributes["Order"].Value);
        Name = node.Attributes["Name"].Value;
        Description = node.Attributes["Description"].Value;
        Icon = Resources.Load<Sprite>(node.Attributes["Icon"].Value);
        IsLocked = bool.Parse(node.Attributes["Locked"].Value);
    }

    public void Unlock() {
        IsLocked = false;
    }

    public void Lock() {
        IsLocked = true;
    }
}
