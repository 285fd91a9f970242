/*
 * Provides a two-sided result type that holds either a pass value or a fail value, each stored as
 * an Option. The static Result class builds instances. Pass and Fail put PlaceHolder on the side
 * they leave empty, and the implicit operators on Result<TPass, TFail> widen that side to whatever
 * type the call site needs. Callers read values through GetOr, Match, Bind and the other
 * combinators. The true, false, | and & operators also let results be chained with || and &&.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Scalable
{
    /// <summary>
    /// Used only as a type argument for the empty side of a result, so that the implicit
    /// conversions can fill in the missing type later.
    /// </summary>
    public class PlaceHolder
    {
    }

    public static class Result
    {
        /// <summary>
        /// A null value becomes a Unit failure. Fail(Unit._) yields Result&lt;PlaceHolder, Unit&gt;
        /// and Pass(value) yields Result&lt;T, PlaceHolder&gt;, and both widen to Result&lt;T,
        /// Unit&gt; through the implicit operators.
        /// </summary>
        public static Result<T, Unit> Create<T>(T value)
        {
            if (value == null)
            {
                return Fail(Unit._);
            }
            else
            {
                return Pass(value);
            }
        }

        /// <summary>
        /// Overload for nullable structs that unwraps the value, so a present int? 5 becomes a pass
        /// holding the int 5, not the nullable.
        /// </summary>
        public static Result<T, Unit> Create<T>(T? value) where T : struct
        {
            if (value.HasValue == false)
            {
                return Fail(Unit._);
            }
            else
            {
                return Pass(value.Value);
            }
        }

        public static Result<TPass, TFail> NewPass<TPass, TFail>(TPass value)
        {
            return new Result<TPass, TFail>(Option.Some(value), Option<TFail>.None);
        }

        public static Result<Unit, TFail> NewPass<TFail>()
        {
            return new Result<Unit, TFail>(Option.Some(Unit._), Option<TFail>.None);
        }

        /// <summary>
        /// The fail type is left as PlaceHolder, so this result can be returned wherever any
        /// Result&lt;TPass, TFail&gt; is expected.
        /// </summary>
        public static Result<TPass, PlaceHolder> Pass<TPass>(TPass value)
        {
            return new Result<TPass, PlaceHolder>(Option.Some(value), Option.None);
        }

        public static Result<Unit, PlaceHolder> Pass()
        {
            return new Result<Unit, PlaceHolder>(Option.Some(Unit._), Option.None);
        }

        public static Result<TPass, TFail> NewFail<TPass, TFail>(TFail value)
        {
            return new Result<TPass, TFail>(Option<TPass>.None, Option.Some(value));
        }

        public static Result<TPass, Unit> NewFail<TPass>()
        {
            return new Result<TPass, Unit>(Option<TPass>.None, Option.Some(Unit._));
        }

        /// <summary>
        /// Mirror of Pass: the pass side is PlaceHolder, and the result converts to any
        /// Result&lt;TPass, TFail&gt;.
        /// </summary>
        public static Result<PlaceHolder, TFail> Fail<TFail>(TFail value)
        {
            return new Result<PlaceHolder, TFail>(Option.None, Option.Some(value));
        }

        public static Result<PlaceHolder, Unit> Fail()
        {
            return new Result<PlaceHolder, Unit>(Option.None, Option.Some(Unit._));
        }

        /// <summary>
        /// Static forms of the properties, usable as method groups where a Func is expected.
        /// </summary>
        public static bool IsPass<TPass, TFail>(Result<TPass, TFail> r)
        {
            return r.IsPass;
        }

        public static bool IsFail<TPass, TFail>(Result<TPass, TFail> r)
        {
            return r.IsFail;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public new static bool Equals(object a, object b)
        {
            return object.Equals(a, b);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public new static bool ReferenceEquals(object a, object b)
        {
            // Both parameters are object, so == here compares references and does not use the
            // Result equality operator.
            return a == b;
        }
    }

    public sealed class Result<TPass, TFail> : IEquatable<Result<TPass, TFail>>
    {
        /// <summary>
        /// Each factory in Result sets exactly one of these two options, and Match, ToString and
        /// the else branches rely on that.
        /// </summary>
        private readonly Option<TPass> pass;
        private readonly Option<TFail> fail;

        internal Result(Option<TPass> p, Option<TFail> f)
        {
            pass = p;
            fail = f;
        }

        public bool IsPass { get { return pass.IsSome; } }

        public bool IsFail { get { return fail.IsSome; } }

        internal TPass PassValue { get { return pass.Value; } }

        internal TFail FailValue { get { return fail.Value; } }

        public TPass GetOr(TPass defaultValue)
        {
            if (IsPass)
            {
                return PassValue;
            }
            else
            {
                return defaultValue;
            }
        }

        public TFail GetFailOr(TFail defaultValue)
        {
            if (IsFail)
            {
                return FailValue;
            }
            else
            {
                return defaultValue;
            }
        }

        public TPass GetOrElse(Func<TPass> defaultF)
        {
            if (IsPass)
            {
                return PassValue;
            }
            else
            {
                return defaultF();
            }
        }

        public TFail GetFailOrElse(Func<TFail> defaultF)
        {
            if (IsFail)
            {
                return FailValue;
            }
            else
            {
                return defaultF();
            }
        }

        /// <summary>
        /// Anything that is not a pass is treated as a fail, so fail.Value is read without checking
        /// IsFail.
        /// </summary>
        public T Match<T>(Func<TPass, T> pass, Func<TFail, T> fail)
        {
            if (IsPass)
            {
                return pass(this.pass.Value);
            }
            else
            {
                return fail(this.fail.Value);
            }
        }

        public void Match(Action<TPass> pass, Action<TFail> fail)
        {
            if (IsPass)
            {
                pass(this.pass.Value);
            }
            else
            {
                fail(this.fail.Value);
            }
        }

        public Result<TPass2, TFail> Bind<TPass2>(Func<TPass, Result<TPass2, TFail>> f)
        {
            // The fail branch returns Result<PlaceHolder, TFail>, which the implicit operator
            // widens to Result<TPass2, TFail>, so the error passes through unchanged and f is
            // skipped.
            return Match(pa => f(pa), fa => Result.Fail(fa));
        }

        public Result<TPass, TFail2> BindFail<TFail2>(Func<TFail, Result<TPass, TFail2>> f)
        {
            return Match(pa => Result.Pass(pa), fa => f(fa));
        }

        public Result<TPass, TFail> OrElse(Func<Result<TPass, TFail>> elsePart)
        {
            if (IsPass)
            {
                return this;
            }
            else
            {
                return elsePart();
            }
        }

        /// <summary>
        /// thenPart does not receive the pass value; it only runs when this result is not a fail,
        /// and otherwise the failure is carried over with the new pass type.
        /// </summary>
        public Result<U, TFail> AndThen<U>(Func<Result<U, TFail>> thenPart)
        {
            if (!IsFail)
            {
                return thenPart();
            }
            else
            {
                return Result.Fail(FailValue);
            }
        }

        /// <summary>
        /// A pass equals another pass only when their pass options are equal, and likewise for
        /// fails. A pass compared with a fail is unequal. The == operator checks for null before
        /// calling this method.
        /// </summary>
        public bool Equals(Result<TPass, TFail> other)
        {
            if (IsPass && other.IsPass)
            {
                return pass.Equals(other.pass);
            }
            else if (IsFail && other.IsFail)
            {
                return fail.Equals(other.fail);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // XORs the hashes of both options onto a seed of 31, so equal results that have equal
            // options produce the same hash.
            int v = 31;
            v = v ^ pass.GetHashCode();
            v = v ^ fail.GetHashCode();
            return v;
        }

        public override string ToString()
        {
            if (IsPass)
            {
                return string.Format("Pass:{0}", pass.Value);
            }
            else
            {
                return string.Format("Fail:{0}", fail.Value);
            }
        }

        public static implicit operator Result<TPass, TFail>(Result<TPass, PlaceHolder> r)
        {
            return new Result<TPass, TFail>(r.pass, Option.None);
        }

        /// <summary>
        /// Only the fact of failure survives this conversion. The fail becomes default(TFail), so a
        /// failed Result&lt;int, Unit&gt; converted to Result&lt;int, string&gt; holds null as its
        /// fail value.
        /// </summary>
        public static implicit operator Result<TPass, TFail>(Result<TPass, Unit> r)
        {
            return new Result<TPass, TFail>(r.pass, r.IsFail ? Option.Some(default(TFail)) : Option<TFail>.None);
        }

        public static implicit operator Result<TPass, TFail>(Result<PlaceHolder, TFail> r)
        {
            return new Result<TPass, TFail>(Option.None, r.fail);
        }

        public static implicit operator Result<TPass, TFail>(Result<Unit, TFail> r)
        {
            // The pass value is likewise replaced by default(TPass), for example 0 when TPass is
            // int.
            return new Result<TPass, TFail>(r.IsPass ? Option.Some(default(TPass)) : Option<TPass>.None, r.fail);
        }

        public static bool operator ==(Result<TPass, TFail> a, Result<TPass, TFail> b)
        {
            if (object.ReferenceEquals(a, b)) return true;
            if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null)) return false;
            return a.Equals(b);
        }

        public static bool operator !=(Result<TPass, TFail> a, Result<TPass, TFail> b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Together with | this makes a || b return a when a passes, without evaluating b, and
        /// return b otherwise.
        /// </summary>
        public static bool operator true(Result<TPass, TFail> x)
        {
            return x.IsPass;
        }

        /// <summary>
        /// Together with &amp; this makes a &amp;&amp; b return a when a fails, without evaluating
        /// b, so a chain of &amp;&amp; yields its first failure or its last result.
        /// </summary>
        public static bool operator false(Result<TPass, TFail> x)
        {
            return x.IsFail;
        }

        public static Result<TPass, TFail> operator |(Result<TPass, TFail> a, Result<TPass, TFail> b)
        {
            if (a.IsPass)
            {
                return a;
            }
            else
            {
                return b;
            }
        }

        public static Result<TPass, TFail> operator &(Result<TPass, TFail> a, Result<TPass, TFail> b)
        {
            if (a.IsFail)
            {
                return a;
            } 
            else
            {
                return b;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            Type objType = obj.GetType();
            // A non-generic type can never be a Result, so it is rejected before its generic
            // definition is read.
            if (objType.GetTypeInfo().IsGenericType == false)
            {
                return false;
            } 
            else
            {
                if (objType.GetGenericTypeDefinition() != typeof(Result<,>))
                {
                    return false;
                }
                else if (!(obj is Result<TPass, TFail>))
                {
                    return false;
                }
                else
                {
                    Result<TPass, TFail> r = (Result<TPass, TFail>)obj;
                    return Equals(r);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public new static bool Equals(object a, object b)
        {
            return object.Equals(a, b);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public new static bool ReferenceEquals(object a, object b)
        {
            return a == b;
        }
    }
}
