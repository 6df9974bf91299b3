/// <summary>
/// Read-only record of one shop light: a Constants cost type, a cost read according to that type,
/// and an animation duration.
/// </summary>
public class LightSpecs {
	private int mCostType;
	private int mCost;
	private float mAnimDuration;

	public LightSpecs (int costType, int cost, float animDuration) {
		mCostType = costType;
		mCost = cost;
		mAnimDuration = animDuration;
	}

	public int getCostType () {
		return mCostType;
	}

	public int getCost () {
		return mCost;
	}

	public float getAnimDuration () {
		return mAnimDuration;
	}
}
