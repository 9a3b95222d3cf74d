using System.Collections.Generic;

[System.Serializable]
public sealed class BMGlyph
{

	public int index;
	public int x;
	public int y;
	public int width;
	public int height;
	public int offsetX;
	public int offsetY;
	public int advance;
	public int channel;
	/// <summary>
	/// Flat pairs: previous character, then amount, e.g. [65, -2, 86, -1].
	/// </summary>
	public List<int> kerning;

	/// <summary>
	/// Convenience function -- see if there is any specific kerning between the two glyphs.
	/// </summary>

	public int GetKerning (int previousChar)
	{
		if (kerning != null)
		{
			for (int i = 0, imax = kerning.Count; i < imax; i += 2)
			{
				if (kerning[i] == previousChar)
					return kerning[i + 1];
			}
		}
		// No entry, or no list, means no kerning.
		return 0;
	}

	/// <summary>
	/// Change the kerning value for the specified character.
	/// </summary>

	public void SetKerning (int previousChar, int amount)
	{
		// Overwrites an existing pair, otherwise appends one, so each previous character appears
		// once.
		if (kerning == null) kerning = new List<int>();

		for (int i = 0; i < kerning.Count; i += 2)
		{
			if (kerning[i] == previousChar)
			{
				kerning[i + 1] = amount;
				return;
			}
		}

		kerning.Add(previousChar);
		kerning.Add(amount);
	}

	/// <summary>
	/// Adjust this glyph rect or UV rect so that it fits inside of the specified rectangle.
	/// </summary>

	public void Trim (int xMin, int yMin, int xMax, int yMax)
	{
		// The far edges are taken from the original rect, before left or top trimming. Example:
		// x=2, width=10, xMin=5, xMax=10 gives x=5, width=5 and offsetX raised by 3.
		int x1 = x + width;
		int y1 = y + height;

		if (x < xMin)
		{
			int offset = xMin - x;
			x += offset;
			width -= offset;
			offsetX += offset;
		}

		if (y < yMin)
		{
			int offset = yMin - y;
			y += offset;
			height -= offset;
			offsetY += offset;
		}

		if (x1 > xMax) width -= x1 - xMax;
		if (y1 > yMax) height -= y1 - yMax;
	}
}
