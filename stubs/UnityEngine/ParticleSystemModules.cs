// Stand-in for Unity's ParticleSystem modules and curve types (UnityEngine).
using System;

namespace UnityEngine
{
    public partial class ParticleSystem
    {
        // As in Unity, a module is a struct that writes straight through to its system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(system.startColor); }
                set { system.startColor = value.color; }
            }

            public float simulationSpeed
            {
                get { return system.simulationSpeed; }
                set { system.simulationSpeed = value; }
            }
        }

        public struct VelocityOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal VelocityOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve x
            {
                get { return new MinMaxCurve(system.velocityOverLifetimeX); }
                set { system.velocityOverLifetimeX = value.constant; }
            }

            public MinMaxCurve y
            {
                get { return new MinMaxCurve(system.velocityOverLifetimeY); }
                set { system.velocityOverLifetimeY = value.constant; }
            }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            /// <summary>
            /// Holds only a single constant, unlike Unity's MinMaxCurve, which also has a mode, min
            /// and max constants, curves and a multiplier.
            /// </summary>
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            /// <summary>
            /// Holds only a single colour, unlike Unity's MinMaxGradient, which also has a mode and
            /// gradients.
            /// </summary>
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }
}
