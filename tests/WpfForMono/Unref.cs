// Test support for Mono, which has no WPF and refuses to load reference assemblies: writes copies of the
// given WPF reference assemblies without their ReferenceAssemblyAttribute, so that classes which merely
// hold WPF types load in the tests. The copies carry no implementation: any WPF member that runs throws.
// Usage: mono Unref.exe <output folder> <reference assembly>...
using System.IO;
using System.Linq;
using Mono.Cecil;

static class Unref
{
    static void Main(string[] args)
    {
        foreach (var path in args.Skip(1))
        {
            var target = Path.Combine(args[0], Path.GetFileName(path));
            if (File.Exists(target) && File.GetLastWriteTimeUtc(target) >= File.GetLastWriteTimeUtc(path)) continue;
            var assembly = AssemblyDefinition.ReadAssembly(path);
            foreach (var attribute in assembly.CustomAttributes.Where(a => a.AttributeType.Name == "ReferenceAssemblyAttribute").ToList())
                assembly.CustomAttributes.Remove(attribute);
            assembly.Write(target);
        }
    }
}
