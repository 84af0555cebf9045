/*
 * View models for the node editors that edit literal values. The generic base turns a custom
 * value, a relative-source choice and the latest values of two optional observable providers into
 * a fresh literal expression whenever any of them changes, and saves or restores only the custom
 * value and relative source through a model. The numeric editors widen their MinValue and MaxValue
 * whenever the value leaves that range. The sampler editor keeps Filter and Address in step with
 * its CustomValue. Each static constructor registers the matching view with the Splat locator, so
 * ReactiveUI can resolve a view for that view model.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using NodeNetwork.ViewModels;
using NodeNetwork.Toolkit.ValueNode;
using System.Windows.Controls;
using NodeNetwork.Views;
using System.Reactive.Disposables;
using Intromat.Views.Editors;
using Intromat.Nodes.Code;
using Intromat.Nodes.Textures;
using Intromat.Model.Compiler;
using Intromat.Interfaces;

namespace Intromat.ViewModels.Editors
{
    public abstract class ExpressionEditorBaseViewModel<T, TValue, TModel> : ValueEditorViewModel<ITypedExpression<T>>, IExpressionEditor where TValue : LiteralValueBase<T>, new() where TModel : LiteralModelBase<T>, new()
    {
        private T _customValue = default;
        private ERelativeSource _relativeSource;

        private IObservable<T> _parentValueProvider;
        private IObservable<T> _inputValueProvider;

        private readonly ObservableAsPropertyHelper<T> _parentValue;
        private readonly ObservableAsPropertyHelper<T> _inputValue;

        protected ExpressionEditorBaseViewModel()
        {
            // WhenAnyObservable follows whichever provider is currently assigned, and ToProperty
            // exposes its latest emitted value as ParentValue; the next line does the same for
            // InputValue.
            this.WhenAnyObservable(vm => vm.ParentValueProvider).ToProperty(this, vm => vm.ParentValue, out _parentValue);
            this.WhenAnyObservable(vm => vm.InputValueProvider).ToProperty(this, vm => vm.InputValue, out _inputValue);

            // WhenAnyValue emits the current values on subscription, so Value already holds a
            // literal when a derived constructor runs. After that, every change to any of the four
            // properties replaces Value with a new literal object.
            this.WhenAnyValue(vm => vm.ParentValue, vm => vm.InputValue, vm => vm.CustomValue, vm => vm.RelativeSource).Subscribe(v => Value = CreateLiteralValue(v.Item1, v.Item2, v.Item3, v.Item4));
        }

        public T CustomValue
        {
            get => _customValue;
            set => this.RaiseAndSetIfChanged(ref _customValue, value);
        }

        public ERelativeSource RelativeSource
        {
            get => _relativeSource;
            set => this.RaiseAndSetIfChanged(ref _relativeSource, value);
        }

        public IObservable<T> ParentValueProvider
        {
            get => _parentValueProvider;
            set => this.RaiseAndSetIfChanged(ref _parentValueProvider, value);
        }
        public T ParentValue
        {
            get => _parentValue.Value;
        }
        public bool HasParentSource
        {
            get => ParentValueProvider != null;
        }

        public IObservable<T> InputValueProvider
        {
            get => _inputValueProvider;
            set => this.RaiseAndSetIfChanged(ref _inputValueProvider, value);
        }
        public T InputValue
        {
            get => _inputValue.Value;
        }
        public bool HasInputSource
        {
            get => InputValueProvider != null;
        }

        /// <summary>
        /// The parent's port must be a CodeGenPortViewModel; for any other port type the cast
        /// throws.
        /// </summary>
        public CodeGenPortViewModel CodeGenPort { get => (CodeGenPortViewModel)Parent.Port; }

        protected LiteralValueBase<T> CreateLiteralValue(T parentValue, T inputValue, T customValue, ERelativeSource relativeSource)
        {
            var literal = new TValue();
            literal.InputValue = inputValue;
            literal.ParentValue = parentValue;
            literal.Value = customValue;
            literal.RelativeSource = relativeSource;
            return literal;
        }

        /// <summary>
        /// Only RelativeSource and CustomValue are persisted; parent and input values come from the
        /// providers at run time.
        /// </summary>
        public TModel CreateModel()
        {
            var model = new TModel();
            model.RelativeSource = RelativeSource;
            model.Value = CustomValue;
            return model;
        }

        /// <summary>
        /// Setting these two properties triggers the constructor's subscription, so Value is
        /// rebuilt from the loaded data.
        /// </summary>
        public void LoadModel(TModel model)
        {
            RelativeSource = model.RelativeSource;
            CustomValue = model.Value;
        }
    }

    public class FloatExpressionEditorViewModel : ExpressionEditorBaseViewModel<float, FloatLiteralValue, FloatLiteralModel>
    {
        private float _minValue;
        private float _maxValue;

        static FloatExpressionEditorViewModel() => Splat.Locator.CurrentMutable.Register(() => new FloatExpressionEditorView(), typeof(IViewFor<FloatExpressionEditorViewModel>));

        public FloatExpressionEditorViewModel() : base()
        {
            // update boundaries based on final value
            this.WhenAnyValue(vm => vm.Value).Subscribe(t =>
            {
                // Widening is based on the evaluated expression rather than CustomValue. Above the
                // range, the new maximum mirrors the minimum around the value: with min 0, max 1
                // and value 3, d is 3 and max becomes 6. Below the range the minimum is mirrored
                // the same way.
                var val = t.Evaluate();
                if (val > MaxValue)
                {
                    float d = val - MinValue;
                    MaxValue = val + d;
                }
                else if (val < MinValue)
                {
                    float d = MaxValue - val;
                    MinValue = val - d;
                }
            });
        }

        public float MinValue
        {
            get => _minValue;
            set => this.RaiseAndSetIfChanged(ref _minValue, value);
        }
        public float MaxValue
        {
            get => _maxValue;
            set => this.RaiseAndSetIfChanged(ref _maxValue, value);
        }
    }

    public class FloatValueEditorViewModel : ValueEditorViewModel<float>
    {
        private float _minValue;
        private float _maxValue;

        static FloatValueEditorViewModel() => Splat.Locator.CurrentMutable.Register(() => new FloatValueEditorView(), typeof(IViewFor<FloatValueEditorViewModel>));
        /// <summary>
        /// Min and max are set before Value, and the subscription below also sees the current value
        /// at once. With min 2 and max 5, the initial 0 gives d = 5 and MinValue = -5.
        /// </summary>
        public FloatValueEditorViewModel(float min = 0.0f, float max = 1.0f) : base()
        {
            MinValue = min;
            MaxValue = max;
            Value = 0.0f;

            this.WhenAnyValue(vm => vm.Value).Subscribe(newValue =>
            {
                // Widening places the value at the midpoint of the new range: with min 0, max 1
                // and value -2, d is 3 and min becomes -5.
                if(newValue > MaxValue)
                {
                    float d = newValue - MinValue;
                    MaxValue = newValue + d;
                }
                else if(newValue < MinValue)
                {
                    float d = MaxValue - newValue;
                    MinValue = newValue - d;
                }
            });
        }

        public float MinValue
        {
            get => _minValue;
            set => this.RaiseAndSetIfChanged(ref _minValue, value);
        }
        public float MaxValue
        {
            get => _maxValue;
            set => this.RaiseAndSetIfChanged(ref _maxValue, value);
        }
    }

    public class IntegerExpressionEditorViewModel : ExpressionEditorBaseViewModel<int, IntLiteralValue, IntLiteralModel>
    {
        private int _maxValue;
        private int _minValue;

        static IntegerExpressionEditorViewModel() => Splat.Locator.CurrentMutable.Register(() => new IntegerExpressionEditorView(), typeof(IViewFor<IntegerExpressionEditorViewModel>));

        public IntegerExpressionEditorViewModel() : base()
        {
            // Unlike the float expression editor, this tracks CustomValue. Both bounds start at 0,
            // so any positive value v sets MaxValue to 2v, for example 4 gives 8.
            this.WhenAnyValue(vm => vm.CustomValue).Subscribe(newValue =>
            {
                if (newValue > MaxValue)
                {
                    int d = newValue - MinValue;
                    MaxValue = newValue + d;
                }
                else if (newValue < MinValue)
                {
                    int d = MaxValue - newValue;
                    MinValue = newValue - d;
                }
            });
        }

        public int MinValue
        {
            get => _minValue;
            set => this.RaiseAndSetIfChanged(ref _minValue, value);
        }
        public int MaxValue
        {
            get => _maxValue;
            set => this.RaiseAndSetIfChanged(ref _maxValue, value);
        }
    }

    public class IntegerValueEditorViewModel : ValueEditorViewModel<int>
    {
        private int _minValue;
        private int _maxValue;

        static IntegerValueEditorViewModel() => Splat.Locator.CurrentMutable.Register(() => new IntegerValueEditorView(), typeof(IViewFor<IntegerValueEditorViewModel>));
        public IntegerValueEditorViewModel(int min = 0, int max = 100) : base()
        {
            MinValue = min;
            MaxValue = max;
            Value = 0;

            // update boundaries based on final value
            this.WhenAnyValue(vm => vm.Value).Subscribe(newValue =>
            {
                // With the default range 0 to 100, a value of 150 gives d = 150 and MaxValue =
                // 300; -20 gives d = 120 and MinValue = -140.
                if (newValue > MaxValue)
                {
                    int d = newValue - MinValue;
                    MaxValue = newValue + d;
                }
                else if (newValue < MinValue)
                {
                    int d = MaxValue - newValue;
                    MinValue = newValue - d;
                }
            });
        }


        public int MinValue
        {
            get => _minValue;
            set => this.RaiseAndSetIfChanged(ref _minValue, value);
        }
        public int MaxValue
        {
            get => _maxValue;
            set => this.RaiseAndSetIfChanged(ref _maxValue, value);
        }
    }

    public class SamplerEditorViewModel : ExpressionEditorBaseViewModel<SamplerDesc, SamplerLiteralValue, SamplerLiteralModel>
    {
        /// <summary>
        /// Both start from the Direct3D 11 default sampler description, and AddressU alone stands
        /// for the single address mode this editor stores.
        /// </summary>
        private SharpDX.Direct3D11.Filter _filter = SharpDX.Direct3D11.SamplerStateDescription.Default().Filter;
        private SharpDX.Direct3D11.TextureAddressMode _address = SharpDX.Direct3D11.SamplerStateDescription.Default().AddressU;

        static SamplerEditorViewModel() => Splat.Locator.CurrentMutable.Register(() => new SamplerEditorView(), typeof(IViewFor<SamplerEditorViewModel>));

        public SamplerEditorViewModel()
        {
            // Copies an incoming CustomValue into Filter and Address, skipping null. The resulting
            // property changes make the next subscription build a new SamplerDesc and set
            // CustomValue again. That round trip reassigns identical Filter and Address values, so
            // RaiseAndSetIfChanged raises nothing and the cycle stops.
            this.WhenAnyValue(vm => vm.CustomValue).Where(s => s != null).Subscribe(s =>
            {
                Filter = s.Filter;
                Address = s.Address;
            });

            // Fires once during construction with the defaults, so CustomValue starts as a
            // SamplerDesc holding them.
            this.WhenAnyValue(vm => vm.Filter, vm => vm.Address).Subscribe(p =>
            {
                CustomValue = new SamplerDesc() { Filter = p.Item1, Address = p.Item2 };
            });
        }

        public SharpDX.Direct3D11.Filter Filter
        {
            get => _filter;
            set => this.RaiseAndSetIfChanged(ref _filter, value);
        }
        public SharpDX.Direct3D11.TextureAddressMode Address
        {
            get => _address;
            set => this.RaiseAndSetIfChanged(ref _address, value);
        }
    }

    public class StringExpressionEditorViewModel : ExpressionEditorBaseViewModel<string, StringLiteralValue, StringLiteralModel>
    {
        static StringExpressionEditorViewModel()
        {
            Splat.Locator.CurrentMutable.Register(() => new StringExpressionEditorView(), typeof(IViewFor<StringExpressionEditorViewModel>));
        }

        public StringExpressionEditorViewModel() : base()
        {
        }
    }

    public class StringValueEditorViewModel : ValueEditorViewModel<string>
    {
        static StringValueEditorViewModel() => Splat.Locator.CurrentMutable.Register(() => new StringValueEditorView(), typeof(IViewFor<StringValueEditorViewModel>));
        public StringValueEditorViewModel() : base()
        {
            // Starts as an empty string rather than the default null.
            Value = "";
        }
    }
}
