/*
 * Saves a Texture2D's size, format and mipmap flag and its raw pixel bytes with a length prefix,
 * then its filter mode, aniso level, wrap mode and mip bias, and restores them onto an existing or
 * fresh texture, resized to the saved size and format. The leading byte is
 * read as a property count, and reading stops at the first index past the five known cases.
 */
using UnityEngine;

public sealed class ES2_RawTexture2D : ES2Type 
{	
	public ES2_RawTexture2D() : base( typeof( Texture2D ) ) 
	{			
		key = 17;
	}
		
	public override void Write( object data, ES2Writer writer )
	{
		Texture2D tex = (Texture2D) data;				
		writer.writer.Write( (byte) 6 );
		
		writer.writer.Write( tex.width );
		writer.writer.Write( tex.height );
		writer.writer.Write( (int) tex.format );
		writer.writer.Write( tex.mipmapCount > 1 );
		byte[] _data = tex.GetRawTextureData();
		writer.writer.Write(_data.Length);
		writer.writer.Write(_data);

		writer.writer.Write( (int) tex.filterMode );
		writer.writer.Write( tex.anisoLevel );
		writer.writer.Write( (int) tex.wrapMode );
		writer.writer.Write( tex.mipMapBias );
	}
	
	public override object Read( ES2Reader reader )
	{
		Texture2D tex = new Texture2D(0, 0);
		Read(reader, tex);
		return tex;
	}

	public override void Read( ES2Reader reader, object obj )
	{
		Texture2D tex = (Texture2D) obj;
		int propertyCount = reader.reader.ReadByte();
		
		for ( int i=0; i<propertyCount; ++i )
		{
			switch( i ) 
			{
				// The texture takes the saved size and format first; the length prefix tells how
				// many bytes to read; Apply uploads the loaded pixels to the GPU.
				case 0: tex.Resize(reader.reader.ReadInt32(), reader.reader.ReadInt32(), (TextureFormat) reader.reader.ReadInt32(), reader.reader.ReadBoolean()); tex.LoadRawTextureData(reader.reader.ReadBytes(reader.reader.ReadInt32())); tex.Apply(); break;			
				case 1: tex.filterMode = (FilterMode) reader.reader.ReadInt32(); break;
				case 2: tex.anisoLevel = reader.reader.ReadInt32(); break;
				case 3: tex.wrapMode = (TextureWrapMode) reader.reader.ReadInt32(); break;				
				case 4: tex.mipMapBias = reader.reader.ReadSingle(); break;		
				
				default: return;
			}
		}
	}
}
