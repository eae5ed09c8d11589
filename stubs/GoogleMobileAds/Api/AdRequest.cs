// Stand-in for GoogleMobileAds.Api.AdRequest, AdSize, AdPosition and the event argument types.
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api.Mediation;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public List<MediationExtras> MediationExtras { get; private set; }

        private AdRequest(Builder builder)
        {
            MediationExtras = builder.Extras;
        }

        public class Builder
        {
            internal readonly List<MediationExtras> Extras = new List<MediationExtras>();

            public Builder AddMediationExtras(MediationExtras extras)
            {
                Extras.Add(extras);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(this);
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);

        public int Width { get; private set; }
        public int Height { get; private set; }

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom,
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }
}
