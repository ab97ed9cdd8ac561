/*
 * Serializes an AudioClip as a count byte, then name, sample count, channels, frequency and
 * interleaved samples, and rebuilds it from those fields. Read consumes the fields by index, so
 * the write order here and the case numbers there must stay matched.
 */
using UnityEngine;
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
public sealed class ES2_AudioClip : ES2Type
{
	public ES2_AudioClip() : base( typeof( AudioClip ) ) 
	{			
		key = 25;
	}

	public override void Write( object data, ES2Writer writer )
	{
		AudioClip clip = (AudioClip) data;
		writer.writer.Write( (byte) 5 );
		
		// GetData fills samples for every channel interleaved, so the buffer is samples times
		// channels long; a 44100-sample stereo clip needs 88200 floats.
		float[] samples = new float[ clip.samples * clip.channels ];
		clip.GetData(samples, 0);

		writer.writer.Write( clip.name );
		writer.writer.Write( clip.samples );
		writer.writer.Write( clip.channels );
		writer.writer.Write( clip.frequency );
		writer.Write<float>(samples);
	}
	
	public override object Read( ES2Reader reader  )
	{
		AudioClip instance = null;
		
		string clipName = "";		
		int samples = 0;
		int channels = 0;
		int frequency = 0;
		
		int propertyCount = reader.reader.ReadByte();
		for( int i=0; i<propertyCount; ++i )
		{
			switch( i ) 
			{
				case 0: clipName = reader.reader.ReadString(); break;
				case 1: samples = reader.reader.ReadInt32(); break;
				case 2: channels = reader.reader.ReadInt32(); break;
				case 3: frequency = reader.reader.ReadInt32(); break;
				
				case 4:
				
					// The clip is created only once all four header fields are read; with fewer
					// than five properties Read returns null.
					instance = AudioClip.Create(clipName, samples, channels, frequency, false);
					instance.SetData(reader.ReadArray<float>(new ES2_float()), 0);
				
				break;
				
				default: return instance;
			}
		}
		
		return instance;
	}
}
