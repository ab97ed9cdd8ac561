/*
 * Saves a GameObject's components that have a registered ES2Type as a count followed by a type
 * hash and component data for each. On load it looks each type up by hash, reuses the existing
 * component or adds one, and then fills it. The one-argument Read does this on a fresh GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class ES2_GameObject : ES2Type
{

	public ES2_GameObject() : base( typeof( GameObject ) )  {}

	public override void Write( object data, ES2Writer writer )
	{		
		Component[] components = ((GameObject) data).GetComponents(typeof(Component));
		var list               = new List<Component>();
		
		// If we have an ES2Type for the component save it
		foreach (Component c in components) {
			if (ES2TypeManager.GetES2Type(c.GetType()) != null) {
				list.Add(c);
			}
		}
		
		// Only the filtered components are counted, so the count matches the hash and component
		// pairs written below.
		writer.Write<int>(list.Count);
		
		foreach (Component c in list)
		{
			ES2Type es2type = ES2TypeManager.GetES2Type(c.GetType());
			writer.Write<int>(es2type.hash);
			writer.Write<Component>(c);
		}	
	}
		
	public override void Read( ES2Reader reader, object c )
	{
		GameObject go     = (GameObject) c;
		int componentCount = reader.Read<int>();
		
		for(int i=0; i<componentCount; ++i)
		{
			ES2Type es2type    = ES2TypeManager.GetES2Type(reader.Read<int>());
			Component comp = go.GetComponent(es2type.type);
			
			if (comp == null) {
				comp = go.AddComponent(es2type.type);
			}
			
			reader.Read<object>(es2type, comp);
		}	
	}

	public override object Read( ES2Reader reader )
	{
		GameObject go = new GameObject();
		Read(reader, go);
		return go;
	}
}
