// Stand-in for the ReactiveUI.Fody weaver. In each ReactiveObject it makes the setter of a [Reactive]
// auto-property call RaiseAndSetIfChanged, and gives each [ObservableAsProperty] the field "$Name"
// where ToPropertyEx stores its ObservableAsPropertyHelper: an auto or extern getter then returns the
// helper's value; an expression-bodied getter already reads its own helper field, which becomes "$Name".
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

/// <summary>
/// Execute first looks up RaiseAndSetIfChanged and ObservableAsPropertyHelper&lt;T&gt;.Value in the
/// scanned ReactiveUI assembly. It then walks each type whose resolvable base chain reaches
/// ReactiveUI.ReactiveObject and rewrites matching accessors in place through Replace, which drops
/// their old instructions and exception handlers. On a generic type, fields and the call are
/// referenced through the type instantiated over its own parameters. A woven getter returns the
/// property type's default while the helper field is still null.
/// </summary>
public class ModuleWeaver : BaseModuleWeaver
{
    public override bool ShouldCleanReference => false;

    public override IEnumerable<string> GetAssembliesForScanning() => new[] { "ReactiveUI" };

    public override void Execute()
    {
        var raiseAndSetIfChanged = ModuleDefinition.ImportReference(FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions").Methods
            .First(m => m.Name == "RaiseAndSetIfChanged" && m.Parameters.Count == 4));
        var helper = FindTypeDefinition("ReactiveUI.ObservableAsPropertyHelper`1");
        var helperValue = ModuleDefinition.ImportReference(helper.Properties.Single(p => p.Name == "Value").GetMethod);
        foreach (var type in ModuleDefinition.GetTypes().Where(IsReactiveObject).ToList())
        {
            var self = type.HasGenericParameters ? type.MakeGenericInstanceType(type.GenericParameters.ToArray()) : (TypeReference)type;
            foreach (var property in type.Properties)
            {
                var backingField = type.Fields.FirstOrDefault(f => f.Name == $"<{property.Name}>k__BackingField");
                if (Has(property, "ReactiveAttribute") && property.SetMethod != null && backingField != null)
                {
                    var raise = new GenericInstanceMethod(raiseAndSetIfChanged) { GenericArguments = { self, property.PropertyType } };
                    Replace(property.SetMethod, Instruction.Create(OpCodes.Ldarg_0), Instruction.Create(OpCodes.Ldarg_0), Instruction.Create(OpCodes.Ldflda, Reference(backingField, self)),
                        Instruction.Create(OpCodes.Ldarg_1), Instruction.Create(OpCodes.Ldstr, property.Name), Instruction.Create(OpCodes.Call, raise),
                        Instruction.Create(OpCodes.Pop), Instruction.Create(OpCodes.Ret));
                }
                else if (Has(property, "ObservableAsPropertyAttribute") || Has(property.GetMethod, "ObservableAsPropertyAttribute"))
                {
                    var getter = property.GetMethod;
                    var helperType = ModuleDefinition.ImportReference(helper).MakeGenericInstanceType(property.PropertyType);
                    var helperRead = getter.Body.Instructions.Select(i => i.Operand).OfType<FieldReference>().FirstOrDefault(f => f.FieldType.FullName == helperType.FullName);
                    if (backingField == null && helperRead != null)
                    {
                        helperRead.Resolve().Name = "$" + property.Name;
                        continue;
                    }

                    var field = new FieldDefinition("$" + property.Name, FieldAttributes.Private, helperType);
                    type.Fields.Add(field);
                    var value = new MethodReference(helperValue.Name, helperValue.ReturnType, helperType) { HasThis = true };
                    var result = new VariableDefinition(property.PropertyType);
                    var returnDefault = Instruction.Create(OpCodes.Ldloc, result);
                    getter.Body.Variables.Add(result);
                    getter.Body.InitLocals = true;
                    Replace(getter, Instruction.Create(OpCodes.Ldarg_0), Instruction.Create(OpCodes.Ldfld, Reference(field, self)), Instruction.Create(OpCodes.Brfalse, returnDefault),
                        Instruction.Create(OpCodes.Ldarg_0), Instruction.Create(OpCodes.Ldfld, Reference(field, self)), Instruction.Create(OpCodes.Callvirt, value),
                        Instruction.Create(OpCodes.Ret), returnDefault, Instruction.Create(OpCodes.Ret));
                }
            }
        }
    }

    static bool Has(ICustomAttributeProvider member, string attribute) => member != null && member.CustomAttributes.Any(a => a.AttributeType.Name == attribute);

    static FieldReference Reference(FieldDefinition field, TypeReference self) => self == field.DeclaringType ? field : new FieldReference(field.Name, field.FieldType, self);

    static void Replace(MethodDefinition method, params Instruction[] instructions)
    {
        method.Body.Instructions.Clear();
        method.Body.ExceptionHandlers.Clear();
        foreach (var instruction in instructions)
        {
            method.Body.Instructions.Add(instruction);
        }
    }

    static bool IsReactiveObject(TypeDefinition type)
    {
        for (var baseType = type.BaseType; baseType != null; baseType = baseType.Resolve()?.BaseType)
        {
            if (baseType.FullName == "ReactiveUI.ReactiveObject")
            {
                return true;
            }
        }

        return false;
    }
}
