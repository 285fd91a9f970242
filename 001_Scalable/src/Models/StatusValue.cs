/*
 * Tracks one named value as a confirmed current value plus an optional pending operation. Edits
 * can be made, read back through Value, then committed with Determine or dropped with
 * ClearOperation. Value prefers the operation when one exists. Change events carry the name given
 * at construction. IsChanged records that an operation was set, until ResetChangeFlag clears it.
 */
using System;
using System.Runtime.CompilerServices;

namespace Scalable.Models
{
    public class StatusValue<T> : NotificationObject
    {
        private readonly string name;

        private T current;
        private Option<T> operation;
        private bool isChanged;

        public StatusValue(string name, T initialValue = default(T))
        {
            // A blank name is rejected because every change event this class raises reports that
            // name.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("状態名が未設定です。", nameof(name));
            }

            this.name = name;

            this.current = initialValue;
            this.operation = Option.None;
            this.isChanged = false;
        }

        public T Value => this.operation.Match(x => x, () => this.current);

        public bool IsChanged => this.isChanged;

        public void SetCurrent(T value)
        {
            if (object.Equals(this.current, value))
            {
                return;
            }

            this.current = value;

            // While an operation is pending, Value still shows the operation, so a new current
            // value raises nothing.
            if (this.operation.IsNone)
            {
                this.RaisePropertyChanged(this.name);
            }
        }

        public void SetOperation(T value)
        {
            // Repeating the pending value is ignored. The first operation is always recorded and
            // flagged, even when it equals the current value.
            this.operation.Match(
                prev =>
                {
                    if (!object.Equals(prev, value))
                    {
                        this.operation = Option.Some(value);
                        this.isChanged = true;
                        this.RaisePropertyChanged(this.name);
                    }
                },
                () =>
                {
                    this.operation = Option.Some(value);
                    this.isChanged = true;
                    this.RaisePropertyChanged(this.name);
                });
        }

        public void ClearOperation()
        {
            this.operation = Option.None;
            this.RaisePropertyChanged(this.name);
        }

        public void ResetChangeFlag()
        {
            this.isChanged = false;
            this.RaisePropertyChanged(this.name);
        }

        public void Determine()
        {
            // SetCurrent runs while the operation is still set, so it raises no event, and Value
            // does not change anyway. IsChanged is not cleared here.
            this.operation.Match(
                value => this.SetCurrent(value),
                () => { });

            this.operation = Option.None;
        }

        public override string ToString()
        {
            return $"Current: {this.current} Operation: {this.operation}";
        }
    }
}
