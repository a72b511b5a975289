/*
 * Keeps a typed owner and settings object together. It exposes them through typed getters, and
 * through the sealed GetOwnerCore and GetSettingsCore overrides, to Base as plain Owner2 and
 * Settings. Both values are set only in the constructors, through private setters.
 */
using System;
using GemBox.Presentation;

#pragma warning disable CS0436 // Type conflicts with imported type
#pragma warning disable CS8019 // Suppression is unnecessary.

namespace GemBox.Presentation
{
    internal abstract class SettingsHolder<T0, T1> : Base where T0 : Owner2 where T1 : Settings, new()
    {
        T0 owner;
        T1 settings;

        /// <summary>
        /// With no settings given, a fresh T1 is made through its parameterless constructor, which
        /// the new() constraint guarantees.
        /// </summary>
        protected SettingsHolder(T0 owner) : this(owner, new T1())
        {
        }

        protected SettingsHolder(T0 owner, T1 settings)
        {
            SetOwner(owner);
            SetSettings(settings);
        }

        public T0 GetOwner()
        {
            return owner;
        }

        void SetOwner(T0 value)
        {
            owner = value;
        }

        public T1 GetSettings()
        {
            return settings;
        }

        void SetSettings(T1 value)
        {
            settings = value;
        }

        protected sealed override Owner2 GetOwnerCore()
        {
            return GetOwner();
        }

        protected sealed override Settings GetSettingsCore()
        {
            return GetSettings();
        }
    }
}
