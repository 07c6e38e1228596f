/*
 * Attribute that carries a subcategory name, read back through GetName.
 */
using System;

namespace LanraRen.BloodlessGame.XNode
{
  public class NodeSubcategory : Attribute
  {
    private string name;

    public NodeSubcategory(string name) => this.name = name;

    public string GetName() => this.name;
  }
}
