using Domain;
using Domain.Rpg;

/// <summary>
/// Readies the splat weights for the terrain: the earlier steps add and take weight layer by
/// layer, so each cell's weights are shifted to be no less than 0 and to add up to 1. A cell left
/// with no weight shows the base layer.
/// </summary>
public class ShiftFinalSplatmapsZoneGen : IZoneGenerator
{
	public ShiftFinalSplatmapsZoneGen()
	{
	}

	public void Generate(GameState gs)
	{
		if (gs == null || gs.zd == null || gs.zd.alphas == null)
		{
			return;
		}
		float[,,] alphas = gs.zd.alphas;
		int w = alphas.GetLength(0);
		int h = alphas.GetLength(1);
		int layers = alphas.GetLength(2);
		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < h; y++)
			{
				float sum = 0;
				for (int k = 0; k < layers; k++)
				{
					if (alphas[x, y, k] < 0)
					{
						alphas[x, y, k] = 0;
					}
					sum += alphas[x, y, k];
				}
				if (sum < 0.01f)
				{
					gs.zd.ClearAlphasAt(gs, x, y);
					alphas[x, y, 0] = 1;
					continue;
				}
				for (int k = 0; k < layers; k++)
				{
					alphas[x, y, k] /= sum;
				}
			}
		}
	}
}
