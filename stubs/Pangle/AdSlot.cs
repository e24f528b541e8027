// Stand-in for the Pangle ad SDK (ByteDance.Union), with no network: the ad request parameters.
namespace ByteDance.Union
{
    public enum AdOrientation
    {
        Vertical = 1,
        Horizontal = 2,
    }

    public sealed class AdSlot
    {
        public string CodeId { get; private set; }
        public int ImageWidth { get; private set; }
        public int ImageHeight { get; private set; }
        public float ExpressViewWidth { get; private set; }
        public float ExpressViewHeight { get; private set; }
        public bool SupportDeepLink { get; private set; }
        public int AdCount { get; private set; }
        public string RewardName { get; private set; }
        public int RewardAmount { get; private set; }
        public string UserID { get; private set; }
        public string MediaExtra { get; private set; }
        public AdOrientation Orientation { get; private set; }

        private AdSlot()
        {
        }

        public sealed class Builder
        {
            private readonly AdSlot slot = new AdSlot();

            public Builder SetCodeId(string codeId)
            {
                slot.CodeId = codeId;
                return this;
            }

            public Builder SetImageAcceptedSize(int width, int height)
            {
                slot.ImageWidth = width;
                slot.ImageHeight = height;
                return this;
            }

            public Builder SetExpressViewAcceptedSize(float width, float height)
            {
                slot.ExpressViewWidth = width;
                slot.ExpressViewHeight = height;
                return this;
            }

            public Builder SetSupportDeepLink(bool support)
            {
                slot.SupportDeepLink = support;
                return this;
            }

            public Builder SetAdCount(int count)
            {
                slot.AdCount = count;
                return this;
            }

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

            public Builder SetUserID(string userId)
            {
                slot.UserID = userId;
                return this;
            }

            public Builder SetMediaExtra(string extra)
            {
                slot.MediaExtra = extra;
                return this;
            }

            public Builder SetOrientation(AdOrientation orientation)
            {
                slot.Orientation = orientation;
                return this;
            }

            public AdSlot Build()
            {
                return slot;
            }
        }
    }
}
