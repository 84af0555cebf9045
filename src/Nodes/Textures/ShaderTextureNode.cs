/*
 * Compiles HLSL compute shader text from the Source input and reflects its bound resources into
 * node ports. Each constant buffer variable component, texture and sampler becomes an input, and
 * each RWTexture2D becomes a texture output. A change of source, received on the render
 * dispatcher, clears the created flag and renders a frame. A build then runs in
 * CreateDeviceResources: it remakes the shader, its constant buffers and the ports, and posts the
 * saved editor values to the UI thread. Each UpdateFrame reads _customInputs and _outputDescs from
 * the last build to fill mapped constant buffers, bind every resource at its reflected register,
 * dispatch and unbind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using DynamicData;
using Intromat.Graphics;
using Intromat.Model.Compiler;
using Intromat.Nodes.Code;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Intromat.ViewModels.Editors;
using Intromat.Views;
using NodeNetwork.ViewModels;
using ReactiveUI;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Splat;
using Buffer = SharpDX.Direct3D11.Buffer;
using Device = SharpDX.Direct3D11.Device;

namespace Intromat.Nodes.Textures; 

public class ShaderTextureNode : DxTextureNodeBase {
    /// <summary>
    /// Runs once for the type and registers CodeGenNodeView with the Splat locator as the view for
    /// this node.
    /// </summary>
    static ShaderTextureNode() {
        Locator.CurrentMutable.Register(() => new CodeGenNodeView(), typeof(IViewFor<ShaderTextureNode>));
    }

    /// <summary>
    /// Replaced as a whole after every build with that build's messages, so it is empty only when
    /// the last build succeeded.
    /// </summary>
    public ISourceList<string> Errors { get; } = new SourceList<string>();
    /// <summary>
    /// The default source declares a constant buffer, one texture, one sampler and one RWTexture2D,
    /// and writes the sampled colour with alpha 1 to the UAV.
    /// </summary>
    public StringExpressionEditorViewModel SourceEditor { get; } = new StringExpressionEditorViewModel {
        CustomValue = @"
cbuffer cb
{
    float f;
}
Texture2D t0;
SamplerState ss;
RWTexture2D<float4> o;
[numthreads(16,16,1)]
void main(uint3 i : SV_DispatchThreadID)
{
    float2 s;
    o.GetDimensions(s.x, s.y);
    float2 uv = i.xy/s;
    float4 c = t0.SampleLevel(ss, uv, 0);
    o[i.xy] = float4(c.xyz, 1);
}"
    };
    public CodeGenInputViewModel<ITypedExpression<string>> Source { get; }

    
    /// <summary>
    /// Null whenever the last build produced any error, which makes UpdateFrame skip rendering.
    /// </summary>
    private ComputeShader? _cs;
    /// <summary>
    /// Keyed by the register slot (BindPoint) the shader reflects for each cbuffer.
    /// </summary>
    private readonly Dictionary<int, Buffer> _constantBuffers = new();
    /// <summary>
    /// Generated inputs in creation order, each paired with the description UpdateFrame uses to
    /// bind or write it.
    /// </summary>
    private readonly List<(NodeInputViewModel endpoint, InputDesc desc)> _customInputs = new();
    /// <summary>
    /// Literal models from LoadModel, keyed by input name, waiting for an input of that name to
    /// appear.
    /// </summary>
    private readonly Dictionary<string, object?> _inputValues = new();
    /// <summary>
    /// Bytecode of the last successful compile; a failed compile leaves it in place, but then no
    /// shader is created from it.
    /// </summary>
    private byte[]? _byteCode;
    /// <summary>
    /// One slot per output port; slot 0 stays unused because the first UAV writes the base texture
    /// _output.
    /// </summary>
    private TextureValue?[]? _customOutputs;
    // The index of each extra output after a frame has rendered it; never completes.
    private readonly Subject<int> _renderedOutputs = new();
    /// <summary>
    /// UAV descriptions in reflection order, with the u register in Offset; output port i renders
    /// UAV i.
    /// </summary>
    private List<InputDesc> _outputDescs = new();

    /// <summary>
    /// Shared by the Source input and the generated value and sampler inputs; texture inputs are
    /// made without a group.
    /// </summary>
    private readonly EndpointGroup _group;
    
    public ShaderTextureNode() {
        Name = "Shader Texture";
        _group = new EndpointGroup("Shader Texture");

        Inputs.Add(Source = new CodeGenInputViewModel<ITypedExpression<string>>(EPortType.String) {
            Name = "Source",
            Group = _group,
            Editor = SourceEditor
        });

        // Resolved once here; the subscription below keeps using its render dispatcher and device.
        DxHost dxHost = Locator.Current.GetService<DxHost>();
        Source.ValueChanged.ObserveOn(dxHost.RenderDispatcher)
            .Subscribe(_ => {
                // Clearing the flag before UpdateFrame makes the frame rendered here run a new
                // build with the changed source instead of the old shader.
                _resourcesCreated = false;
                UpdateFrame(dxHost.Device, dxHost.Device.ImmediateContext);
            });
    }

    /// <summary>
    /// For cbuffer variables ConstantBufferIndex is the slot and Offset the byte offset in it;
    /// textures, samplers and UAVs use -1 and keep their register in Offset.
    /// </summary>
    public record InputDesc(int ConstantBufferIndex, int Offset, Type VariableType, string Name);

    public override NodeModelBase CreateModel() {
        return new ShaderTextureModel();
    }

    public override void SaveModel(NodeModelBase model) {
        base.SaveModel(model);
        var mdl = (ShaderTextureModel) model;
        mdl.Source = SourceEditor.CreateModel();
        // Only inputs with an editor are saved, keyed by name, so texture inputs, which have none,
        // store nothing.
        mdl.InputValues = _customInputs
            .Where(i => i.endpoint.Editor != null)
            .Select(i =>
                new LiteralModelEntry {
                    Key = i.endpoint.Name,
                    Literal = CreateLiteralModel((dynamic)i.endpoint.Editor!)
                })
            .ToArray();
    }

    /// <summary>
    /// Exists so the dynamic call in SaveModel can infer T, TValue and TModel from the editor's
    /// run-time type.
    /// </summary>
    private TModel CreateLiteralModel<T, TValue, TModel>(ExpressionEditorBaseViewModel<T, TValue, TModel> editor)
        where TValue : LiteralValueBase<T>, new()
        where TModel : LiteralModelBase<T>, new() {
        return editor.CreateModel();
    }

    public override void LoadModel(NodeModelBase model) {
        base.LoadModel(model);
        var mdl = (ShaderTextureModel) model;

        // Values are cached by input name. Every build on the render thread hands the inputs it
        // made or kept to the UI thread, which gives them these values. The cache is filled before
        // the call below, which posts a build when the loaded source differs.
        foreach (LiteralModelEntry modelInputValue in mdl.InputValues)
            _inputValues[modelInputValue.Key] = modelInputValue.Literal;

        // Loading the source last lets the build it triggers find the cached values already in
        // place.
        SourceEditor.LoadModel(mdl.Source);
    }

    /// <summary>
    /// Gives the input the value LoadModel cached under its name, when the stored literal type
    /// matches its editor. The value is used once, so a later recompile keeps what the user set.
    /// After a type change in the shader, the input keeps its editor value.
    /// </summary>
    private void LoadSavedValue(NodeInputViewModel input) {
        // The dynamic cast infers the editor's type arguments at run time, as in SaveModel.
        if (input.Editor != null && _inputValues.TryGetValue(input.Name, out object? saved) &&
            LoadLiteralModel((dynamic)input.Editor, saved))
            _inputValues.Remove(input.Name);
    }

    /// <summary>
    /// Returns false when the saved literal is not of the editor's model type, which leaves the
    /// entry cached in LoadSavedValue.
    /// </summary>
    private bool LoadLiteralModel<T, TValue, TModel>(ExpressionEditorBaseViewModel<T, TValue, TModel> editor, object? saved)
        where TValue : LiteralValueBase<T>, new()
        where TModel : LiteralModelBase<T>, new() {
        if (saved is not TModel literalModel)
            return false;
        editor.LoadModel(literalModel);
        return true;
    }

    protected override void CreateDeviceResources(SharpDX.Direct3D11.Device device) {
        // Buffers of the previous build are disposed first, since a new build creates one per
        // reflected cbuffer.
        foreach (Buffer cb in _constantBuffers.Values)
            cb.Dispose();
        _constantBuffers.Clear();

        ShaderFlags flags = ShaderFlags.None;
        // Debug is always added, so every build compiles with debug information.
        flags |= ShaderFlags.Debug;

        List<string> errors = new();
        // The source text is the current value of the Source input, which is the editor's value
        // unless something is wired in.
        string source = Source.Value.Evaluate();
        if (string.IsNullOrEmpty(source)) {
            errors.Add("Shader is empty");
        } else
            try {
                // Compiles entry point main against the cs_5_0 profile; errors come back either in
                // the result or as a thrown CompilationException.
                CompilationResult result = ShaderBytecode.Compile(source, "main", "cs_5_0", flags);
                if (result.HasErrors) {
                    errors.Add(result.Message);
                } else {
                    _byteCode = result.Bytecode.Data;
                    var reflection = new ShaderReflection(_byteCode);

                    var newInputs = new List<InputDesc>();
                    var newOutputs = new List<InputDesc>();

                    // Each bound resource is sorted by type into inputs or outputs, and each
                    // unsupported one adds an error instead.
                    for (int i = 0; i < reflection.Description.BoundResources; i++) {
                        InputBindingDescription bindingDescription = reflection.GetResourceBindingDescription(i);
                        switch (bindingDescription.Type) {
                            case ShaderInputType.ConstantBuffer:
                                ConstantBuffer constantBufferReflection =
                                    reflection.GetConstantBuffer(bindingDescription.Name);
                                int constantBufferIndex = bindingDescription.BindPoint;
                                int size = constantBufferReflection.Description.Size;

                                // Dynamic usage with CPU write access lets UpdateFrame map the
                                // buffer with WriteDiscard every frame.
                                var bufferDesc = new BufferDescription(size,
                                    ResourceUsage.Dynamic,
                                    BindFlags.ConstantBuffer,
                                    CpuAccessFlags.Write,
                                    ResourceOptionFlags.None,
                                    0);
                                // Buffers are keyed by BindPoint, so each one is found by the
                                // ConstantBufferIndex of its inputs and bound at that slot.
                                _constantBuffers[constantBufferIndex] = new Buffer(device, bufferDesc);

                                for (int j = 0; j < constantBufferReflection.Description.VariableCount; j++) {
                                    ShaderReflectionVariable? variableReflection =
                                        constantBufferReflection.GetVariable(j);
                                    ShaderTypeDescription variableTypeDescription = variableReflection.GetVariableType().Description;
                                    // Only float, int and bool variables get an input; any other
                                    // type is reported and skipped.
                                    Type? variableType = variableTypeDescription.Type switch {
                                        ShaderVariableType.Float => typeof(float),
                                        ShaderVariableType.Int => typeof(int),
                                        ShaderVariableType.Bool => typeof(bool),
                                        _ => null
                                    };

                                    if (variableType == null) {
                                        errors.Add(
                                            $"Constant buffer {bindingDescription.Name} at slot {constantBufferIndex} has a variable {variableReflection.Description.Name} with unsupported type {variableTypeDescription.Type}");
                                        // The buffer keeps its full size, so the skipped
                                        // variable's bytes are simply never written.
                                        continue;
                                    }

                                    for (int c = 0; c < variableTypeDescription.ColumnCount; c++) {
                                        string cName = "X" + c;
                                        string name = variableTypeDescription.ColumnCount == 1
                                            ? variableReflection.Description.Name
                                            : variableReflection.Description.Name + "." + cName;
                                        // Each vector component gets its own input at byte offset
                                        // StartOffset + c * 4, since every component (float, int
                                        // or bool) takes 4 bytes. For example, a float3 starting
                                        // at offset 16 yields inputs at 16, 20 and 24, named
                                        // "v.X0", "v.X1" and "v.X2". A single-column variable
                                        // keeps its plain name.
                                        newInputs.Add(new InputDesc(constantBufferIndex,
                                            variableReflection.Description.StartOffset + c * 4,
                                            variableType, name));
                                    }
                                }

                                break;
                            case ShaderInputType.Texture:
                                string textureName = bindingDescription.Name;
                                // The texture's t register goes into Offset, where UpdateFrame
                                // reads it when binding.
                                newInputs.Add(new InputDesc(-1,
                                    bindingDescription.BindPoint,
                                    typeof(TextureValue),
                                    textureName));
                                break;
                            case ShaderInputType.Sampler:
                                string samplerName = bindingDescription.Name;
                                newInputs.Add(new InputDesc(-1,
                                    bindingDescription.BindPoint,
                                    typeof(SamplerLiteralValue),
                                    samplerName));
                                break;
                            case ShaderInputType.UnorderedAccessViewRWTyped:
                                string uavName = bindingDescription.Name;
                                // Only 2D RW textures become outputs; other UAV dimensions are
                                // reported as errors.
                                if (bindingDescription.Dimension != ShaderResourceViewDimension.Texture2D)
                                    errors.Add(
                                        $"UAV {uavName} at slot {bindingDescription.BindPoint} has unsupported dimension {bindingDescription.Dimension}");
                                else
                                    newOutputs.Add(new InputDesc(-1,
                                        bindingDescription.BindPoint,
                                        typeof(TextureValue),
                                        uavName));
                                break;
                            default:
                                errors.Add(
                                    $"Resource {bindingDescription.Name} at slot {bindingDescription.BindPoint} has unsupported type {bindingDescription.Type}");
                                break;
                        }
                    }
                    
                    // With no output, this build ends with an error, so no shader is created
                    // below.
                    if (newOutputs.Count == 0) {
                        errors.Add("The shader doesn't contain any UAV suitable for the texture output");
                    }

                    // Inputs are kept as long as their name and type still appear in the new
                    // reflection, and take the new slot and offset. This lets wired connections
                    // and edited values survive a recompile that leaves a parameter in place.
                    // Removal runs backwards so RemoveAt does not shift entries still to be
                    // visited.
                    Inputs.Edit(inputs => {
                        for (int i = _customInputs.Count - 1; i >= 0; i--) {
                            (NodeInputViewModel existingInput, InputDesc existingInputDesc) = _customInputs[i];
                            // A match needs the same name and the same type as before, so renaming
                            // a parameter or changing its type replaces the input, which loses its
                            // connection and value.
                            InputDesc? keptDesc = newInputs.FirstOrDefault(inputDesc => inputDesc.Name == existingInput.Name && inputDesc.VariableType == existingInputDesc.VariableType);
                            if (keptDesc == null) {
                                inputs.Remove(existingInput);
                                _customInputs.RemoveAt(i);
                            } else
                                _customInputs[i] = (existingInput, keptDesc);
                        }

                        // New descriptions that no existing input carries get a fresh input,
                        // appended after the kept ones.
                        foreach (InputDesc newInputDesc in newInputs) {
                            NodeInputViewModel newInput;
                            // Record equality compares index, offset, type and name. A kept
                            // input already holds its new description, so it passes this test.
                            if (_customInputs.Any(i => i.desc == newInputDesc)) {
                                // already created - we don't have to do anything here
                                continue;
                            } else if (newInputDesc.VariableType == typeof(float)) {
                                // Float and int editors get upper bounds of 1 and 100.
                                newInput = new CodeGenInputViewModel<ITypedExpression<float>>(EPortType.Float) {
                                    Name = newInputDesc.Name,
                                    Group = _group,
                                    Editor = new FloatExpressionEditorViewModel {
                                        MaxValue = 1
                                    }
                                };
                            } else if (newInputDesc.VariableType == typeof(int)) {
                                newInput = new CodeGenInputViewModel<ITypedExpression<int>>(EPortType.Integer) {
                                    Name = newInputDesc.Name,
                                    Group = _group,
                                    Editor = new IntegerExpressionEditorViewModel {
                                        MaxValue = 100
                                    }
                                };
                            } else if (newInputDesc.VariableType == typeof(bool)) {
                                newInput = new CodeGenInputViewModel<ITypedExpression<bool>>(EPortType.Boolean) {
                                    Name = newInputDesc.Name,
                                    Group = _group,
                                    Editor = new BooleanExpressionEditorViewModel()
                                };
                            } else if (newInputDesc.VariableType == typeof(TextureValue)) {
                                // Texture inputs have no editor, so they take a value only through
                                // a connection.
                                newInput = new CodeGenInputViewModel<TextureValue>(EPortType.Texture) {
                                    Name = newInputDesc.Name
                                };
                                // The texture at register t0 drives the node's size editors, which
                                // read 0 while nothing is connected.
                                if (newInputDesc.Offset == 0) {
                                    var textureInput = (CodeGenInputViewModel<TextureValue>) newInput;
                                    WidthEditor.InputValueProvider = textureInput.ValueChanged.Select(input => input?.Width ?? 0);
                                    HeightEditor.InputValueProvider = textureInput.ValueChanged.Select(input => input?.Height ?? 0);
                                }
                            } else if (newInputDesc.VariableType == typeof(SamplerLiteralValue)) {
                                // Sampler inputs get their own editor, starting from a default
                                // SamplerDesc.
                                newInput = new CodeGenInputViewModel<ITypedExpression<SamplerDesc>>(EPortType.None) {
                                    Name = newInputDesc.Name,
                                    Group = _group,
                                    Editor = new SamplerEditorViewModel {
                                        CustomValue = new SamplerDesc()
                                    }
                                };
                            } else {
                                continue;
                            }

                            _customInputs.Add((newInput, newInputDesc));
                            inputs.Add(newInput);
                        }
                    });

                    // Saved values go to the inputs this build made or kept on the UI thread,
                    // where the editors are shown. It runs this after the load that cached them.
                    List<NodeInputViewModel> builtInputs = _customInputs.Select(i => i.endpoint).ToList();
                    Locator.Current.GetService<DxHost>().MainDispatcher.InvokeAsync(() => builtInputs.ForEach(LoadSavedValue));

                    Outputs.Edit(outputs => {
                        // Surplus outputs are cut from the end; when the shader has no UAV, one
                        // port is kept and renamed Output.
                        if (outputs.Count > newOutputs.Count) {
                            if (newOutputs.Count == 0) {
                                if(outputs.Count > 1)
                                    outputs.RemoveRange(1, outputs.Count - 1);
                                outputs[0].Name = "Output";
                            } else {
                                outputs.RemoveRange(newOutputs.Count, outputs.Count - newOutputs.Count);
                            }
                        }

                        // Ports that stay are renamed in UAV order, so their connections move with
                        // position, not with UAV name. For example, three old ports and two UAVs
                        // lose port 2 and rename ports 0 and 1.
                        int i = 0;
                        for (; i < newOutputs.Count; i++) {
                            if (i >= outputs.Count)
                                break;
                            outputs[i].Name = newOutputs[i].Name;
                        }
                        
                        // Ports still missing are added; one old port and three UAVs give a
                        // renamed port 0 and new ports 1 and 2.
                        for (; i < newOutputs.Count; i++) {
                            InputDesc outputDesc = newOutputs[i];
                            NodeOutputViewModel newOutput;
                            // Copies the loop variable so each port's filter keeps its own index
                            // rather than the final value of i.
                            int index = i;
                            if (outputDesc.VariableType == typeof(TextureValue))
                                newOutput = new CodeGenOutputViewModel<TextureValue>(EPortType.Texture) {
                                    Name = outputDesc.Name,
                                    Value = _renderedOutputs.Where(n => n == index)
                                        .Select(n => new TextureValue(_customOutputs![n]!))
                                };
                            else {
                                continue;
                            }

                            outputs.Add(newOutput);
                        }

                        // Sized to the port count, which matches newOutputs whenever there is at
                        // least one UAV; textures of earlier builds are no longer referenced here.
                        _customOutputs = new TextureValue[outputs.Count];
                        _outputDescs = newOutputs;
                    });
                }
            } catch (SharpDX.CompilationException ex) {
                // A thrown compile failure becomes an error message like any other.
                errors.Add(ex.Message);
            }

            // The old shader is released in every case; a new one is created only from an
            // error-free build.
            _cs?.Dispose();
            _cs = errors.Count == 0 ? new ComputeShader(device, _byteCode!) : null;

            Errors.Edit(e => {
                e.Clear();
                e.AddRange(errors);
            });
        }

    /// <summary>
    /// Fills the constant buffers, binds the inputs and every UAV output, and runs the shader.
    /// Without a compiled shader nothing runs and the outputs keep their contents.
    /// </summary>
    protected override unsafe void UpdateFrame(Device device, DeviceContext context) {
        // Base work runs before the early return, so it happens even when there is no shader.
        base.UpdateFrame(device, context);
        if (_cs == null)
            return;

        // Each value is written at its byte offset in the buffer of its slot. An HLSL bool
        // takes four bytes.
        foreach ((int slot, Buffer buffer) in _constantBuffers) {
            // WriteDiscard gives fresh memory, so every variable in the buffer is written again
            // each frame.
            context.MapSubresource(buffer, 0, MapMode.WriteDiscard, SharpDX.Direct3D11.MapFlags.None, out SharpDX.DataStream stream);
            byte* data = (byte*)stream.DataPointer;
            // Only inputs whose slot matches this buffer are written into it.
            foreach ((NodeInputViewModel endpoint, InputDesc desc) in _customInputs.Where(i => i.desc.ConstantBufferIndex == slot)) {
                switch (endpoint) {
                    case CodeGenInputViewModel<ITypedExpression<float>> f:
                        *(float*)(data + desc.Offset) = f.Value.Evaluate();
                        break;
                    case CodeGenInputViewModel<ITypedExpression<int>> n:
                        *(int*)(data + desc.Offset) = n.Value.Evaluate();
                        break;
                    case CodeGenInputViewModel<ITypedExpression<bool>> b:
                        *(int*)(data + desc.Offset) = b.Value.Evaluate() ? 1 : 0;
                        break;
                }
            }
            // The buffer is unmapped before it is bound, as a mapped buffer cannot be used by the
            // shader.
            context.UnmapSubresource(buffer, 0);
            context.ComputeShader.SetConstantBuffer(slot, buffer);
        }

        // Texture and sampler inputs carry their register in Offset.
        foreach ((NodeInputViewModel endpoint, InputDesc desc) in _customInputs) {
            if (endpoint is CodeGenInputViewModel<TextureValue> texture) {
                // An unconnected texture input binds a null view at its register.
                context.ComputeShader.SetShaderResource(desc.Offset, texture.Value?.ShaderResourceView);
            } else if (endpoint is CodeGenInputViewModel<ITypedExpression<SamplerDesc>> { Value: SamplerLiteralValue sampler }) {
                // Creates the sampler state when it is missing or when its address mode or filter
                // no longer matches the editor.
                EnsureSamplerState(device, ref sampler);
                context.ComputeShader.SetSampler(desc.Offset, sampler.SamplerState);
            }
        }

        // Output ports are in UAV order. The first UAV writes Output; each further one writes a
        // texture of its own, which its port hands on through _renderedOutputs after every frame.
        for (int i = 0; i < _outputDescs.Count; i++) {
            // The first UAV writes _output; later ones write textures of their own, which are
            // created or fitted to the device here.
            TextureValue target = _output!;
            if (i > 0) {
                EnsureTexture(device, ref _customOutputs![i]);
                target = _customOutputs[i]!;
            }
            // Each target is bound at the u register that reflection gave its UAV.
            context.ComputeShader.SetUnorderedAccessView(_outputDescs[i].Offset, target.UnorderedAccessView);
        }

        // The dispatch below rounds up, so a 1000 by 600 texture gives 63 by 38 groups, which is
        // 1008 by 608 threads.
        context.ComputeShader.Set(_cs);
        // Each thread group covers 16x16 pixels, matching numthreads in the default source.
        context.Dispatch((_texDesc.Width + 15) / 16, (_texDesc.Height + 15) / 16, 1);

        // Unbinding lets these textures be bound elsewhere without a read/write conflict.
        foreach ((NodeInputViewModel endpoint, InputDesc desc) in _customInputs)
            if (endpoint is CodeGenInputViewModel<TextureValue>)
                context.ComputeShader.SetShaderResource(desc.Offset, null);
        // Extra outputs announce their index only after their UAV is unbound, so a downstream node
        // receives a texture that is free to read.
        for (int i = 0; i < _outputDescs.Count; i++) {
            context.ComputeShader.SetUnorderedAccessView(_outputDescs[i].Offset, null);
            if (i > 0)
                _renderedOutputs.OnNext(i);
        }
    }

    private void EnsureSamplerState(Device device, ref SamplerLiteralValue samplerLiteralValue) {
            // Only AddressU is compared because all three address modes are always set to the same
            // value below.
            if (samplerLiteralValue.SamplerState == null ||
                samplerLiteralValue.SamplerState.Description.AddressU != samplerLiteralValue.Value.Address ||
                samplerLiteralValue.SamplerState.Description.Filter != samplerLiteralValue.Value.Filter) {
                SamplerStateDescription samplerDescription = SamplerStateDescription.Default();
                samplerDescription.AddressU = samplerDescription.AddressV = samplerDescription.AddressW = samplerLiteralValue.Value.Address;
                samplerDescription.Filter = samplerLiteralValue.Value.Filter;
                // The replaced state is disposed before the new one takes its place.
                samplerLiteralValue.SamplerState?.Dispose();
                samplerLiteralValue.SamplerState = new SamplerState(device, samplerDescription);
            }
        }
}
