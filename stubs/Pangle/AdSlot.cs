// Stand-in for the Pangle ad SDK (ByteDance.Union), with no network: the ad request parameters.
// Only the values the stand-in ads use are kept; with no network the others go nowhere.
namespace ByteDance.Union
{
    public enum AdOrientation
    {
        Vertical = 1,
        Horizontal = 2,
    }

    public sealed class AdSlot
    {
        public float ExpressViewWidth { get; private set; }
        public float ExpressViewHeight { get; private set; }
        public string RewardName { get; private set; }
        public int RewardAmount { get; private set; }

        private AdSlot()
        {
        }

        public sealed class Builder
        {
            private readonly AdSlot slot = new AdSlot();

            public Builder SetCodeId(string codeId) => this;

            public Builder SetImageAcceptedSize(int width, int height) => this;

            public Builder SetExpressViewAcceptedSize(float width, float height)
            {
                slot.ExpressViewWidth = width;
                slot.ExpressViewHeight = height;
                return this;
            }

            public Builder SetSupportDeepLink(bool support) => this;

            public Builder SetAdCount(int count) => this;

            public Builder SetRewardName(string name)
            {
                slot.RewardName = name;
                return this;
            }

            public Builder SetRewardAmount(int amount)
            {
                slot.RewardAmount = amount;
                return this;
            }

            public Builder SetUserID(string userId) => this;

            public Builder SetMediaExtra(string extra) => this;

            public Builder SetOrientation(AdOrientation orientation) => this;

            public AdSlot Build()
            {
                return slot;
            }
        }
    }
}
