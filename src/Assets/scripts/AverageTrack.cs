using UnityEngine;

// The average of the last few moves of a drag, to tell its speed when it is let go.
public class AverageTrack
{
	private Vector3[] samples;
	private int count;
	private int next;

	public AverageTrack(int samples)
	{
		this.samples = new Vector3[samples];
	}

	public void add(Vector3 sample)
	{
		samples[next] = sample;
		next = (next + 1) % samples.Length;
		if (count < samples.Length)
			count++;
	}

	public Vector3 value()
	{
		Vector3 sum = Vector3.zero;
		for (int i = 0; i < count; i++)
			sum += samples[i];
		return count == 0 ? sum : sum / count;
	}

	public void clear()
	{
		count = 0;
		next = 0;
	}
}
