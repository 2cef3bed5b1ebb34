#!/usr/bin/env python3
"""Makes Resource.Designer.cs (the generated part of Milanor.Building.App.Droid.Resource) from the
resources beside this script, the way the Xamarin.Android build does: aapt assigns the ids and writes
R.java, and R.java is turned into nested partial classes of C# constants.

Needs Debian's aapt and android-framework-res (apt-get install aapt android-framework-res).
Usage: python3 generate-resource.py [--check]   (--check: fail if the committed file differs)

As in Xamarin, file names of resources keep the case of their C# names (layout/CheckPointView.xml gives
Resource.Layout.CheckPointView); aapt wants lower case, so the files are copied lower-cased to a
temporary folder (references in the XML files with them) and the names are given back their case.
"""
import glob
import os
import re
import shutil
import subprocess
import sys
import tempfile

HERE = os.path.dirname(os.path.abspath(__file__))
MANIFEST = os.path.join(HERE, '..', 'Properties', 'AndroidManifest.xml')
OUTPUT = os.path.join(HERE, 'Resource.Designer.cs')
SRC = os.path.join(HERE, '..', 'src')
NAMESPACE = 'Milanor.Building.App.Droid'
AAPT = os.environ.get('AAPT', 'aapt')
FRAMEWORK = os.environ.get('ANDROID_FRAMEWORK_RES', '/usr/share/android-framework-res/framework-res.apk')

# R.java class -> nested class of Resource, as Xamarin names them.
CLASSES = {'anim': 'Animation', 'animator': 'Animator', 'attr': 'Attribute', 'bool': 'Boolean', 'color': 'Color',
           'dimen': 'Dimension', 'drawable': 'Drawable', 'id': 'Id', 'integer': 'Integer', 'layout': 'Layout',
           'menu': 'Menu', 'mipmap': 'Mipmap', 'string': 'String', 'style': 'Style', 'styleable': 'Styleable'}
# Resource.Xml is written by hand in src/Resource.StyleableAndXml.designer.cs (not partial): never generated here.
SKIP = {'xml'}
KEYWORDS = {'abstract', 'as', 'base', 'bool', 'break', 'byte', 'case', 'catch', 'char', 'checked', 'class', 'const',
            'continue', 'decimal', 'default', 'delegate', 'do', 'double', 'else', 'enum', 'event', 'explicit',
            'extern', 'false', 'finally', 'fixed', 'float', 'for', 'foreach', 'goto', 'if', 'implicit', 'in', 'int',
            'interface', 'internal', 'is', 'lock', 'long', 'namespace', 'new', 'null', 'object', 'operator', 'out',
            'override', 'params', 'private', 'protected', 'public', 'readonly', 'ref', 'return', 'sbyte', 'sealed',
            'short', 'sizeof', 'stackalloc', 'static', 'string', 'struct', 'switch', 'this', 'throw', 'true', 'try',
            'typeof', 'uint', 'ulong', 'unchecked', 'unsafe', 'ushort', 'using', 'virtual', 'void', 'volatile', 'while'}


def stage(res):
    """Copies the resource folders to res, file names lower-cased; returns {(type, lower): name}."""
    names = {}
    for folder in sorted(os.listdir(HERE)):
        source = os.path.join(HERE, folder)
        if not os.path.isdir(source):
            continue
        rtype = folder.split('-')[0]
        os.makedirs(os.path.join(res, folder))
        for file in sorted(os.listdir(source)):
            target = file if rtype == 'values' else file.lower()
            if os.path.exists(os.path.join(res, folder, target)):
                sys.exit(f'{folder}/{file}: another file has the same name in lower case')
            shutil.copyfile(os.path.join(source, file), os.path.join(res, folder, target))
            if rtype != 'values':
                name = file.split('.')[0]
                names[(rtype, name.lower())] = name
    # References to file resources (@drawable/Name, <public type="layout" name="Name">) are lower-cased too.
    for path in glob.glob(os.path.join(res, '*', '*.xml')):
        text = open(path, encoding='utf-8').read()
        text = re.sub(r'@(\+?)(\w+)/(\w+)',
                      lambda m: '@%s%s/%s' % (m.group(1), m.group(2), m.group(3).lower()
                                              if (m.group(2), m.group(3).lower()) in names else m.group(3)), text)
        text = re.sub(r'(<public\s+type="(\w+)"\s+name=")(\w+)"',
                      lambda m: m.group(1) + (m.group(3).lower() if (m.group(2), m.group(3).lower()) in names
                                             else m.group(3)) + '"',
                      text)
        open(path, 'w', encoding='utf-8').write(text)
    return names


def read_r_java(path):
    """Returns {class: [(name, value)]}; value is an int, or a list of ints for styleable arrays."""
    classes = {}
    current = None
    for line in open(path, encoding='utf-8'):
        m = re.match(r'\s*public static final class (\w+)', line)
        if m:
            current = classes.setdefault(m.group(1), [])
            continue
        m = re.match(r'\s*public static final int (\w+)\s*=\s*(0x[0-9a-fA-F]+|-?\d+);', line)
        if m:
            current.append((m.group(1), int(m.group(2), 0)))
            continue
        m = re.match(r'\s*public static final int\[\] (\w+)\s*=\s*\{([^}]*)\}', line)
        if m:
            current.append((m.group(1), [int(v, 0) for v in m.group(2).replace(',', ' ').split()]))
    return classes


def styleable_arrays_assigned_in_src():
    text = open(os.path.join(SRC, 'Resource.StyleableAndXml.designer.cs'), encoding='utf-8-sig').read()
    return re.findall(r'^\s*(\w+) = new int\[\]', text, re.M)


def cs_name(name):
    return '@' + name if name in KEYWORDS else name


def generate():
    tmp = tempfile.mkdtemp()
    try:
        res = os.path.join(tmp, 'res')
        os.makedirs(res)
        names = stage(res)
        out = os.path.join(tmp, 'gen')
        os.makedirs(out)
        subprocess.run([AAPT, 'package', '-f', '-m', '-J', out, '-M', MANIFEST, '-S', res, '-I', FRAMEWORK],
                       check=True)
        r_java = glob.glob(os.path.join(out, '**', 'R.java'), recursive=True)[0]
        classes = read_r_java(r_java)
    finally:
        shutil.rmtree(tmp)

    arrays_in_src = styleable_arrays_assigned_in_src()
    styleable = classes.setdefault('styleable', [])
    known = {n for n, _ in styleable}
    styleable.extend((n, None) for n in arrays_in_src if n not in known)

    lines = ['#pragma warning disable 1591',
             '//------------------------------------------------------------------------------',
             '// <auto-generated>',
             '//     Generated by Resources/generate-resource.py from the resources in Resources/ and',
             '//     Properties/AndroidManifest.xml (ids assigned by aapt). Do not edit: run the script again.',
             '// </auto-generated>',
             '//------------------------------------------------------------------------------',
             '',
             'namespace %s' % NAMESPACE,
             '{',
             '',
             '\tpublic partial class Resource',
             '\t{']
    for rclass in sorted(classes, key=lambda c: CLASSES.get(c, c)):
        fields = classes[rclass]
        if rclass in SKIP or not fields:
            continue
        cs_class = CLASSES.get(rclass, rclass[0].upper() + rclass[1:])
        lines += ['\t\t', '\t\tpublic partial class %s' % cs_class, '\t\t{']
        for name, value in sorted(fields, key=lambda f: names.get((rclass, f[0]), f[0])):
            name = names.get((rclass, name), name)
            lines.append('\t\t\t')
            if value is None:
                # Assigned in the static constructor in src/Resource.StyleableAndXml.designer.cs.
                lines.append('\t\t\tpublic static int[] %s;' % cs_name(name))
            elif isinstance(value, list):
                lines.append('\t\t\tpublic static int[] %s = new int[] {%s};'
                             % (cs_name(name), ', '.join(str(v) for v in value)))
            else:
                lines.append('\t\t\t// aapt resource value: 0x%X' % (value & 0xffffffff))
                lines.append('\t\t\tpublic const int %s = %d;' % (cs_name(name), value))
        lines.append('\t\t}')
    lines += ['\t}', '}', '#pragma warning restore 1591', '']
    return '\r\n'.join(lines)


def main():
    text = generate()
    if '--check' in sys.argv:
        old = open(OUTPUT, encoding='utf-8', newline='').read() if os.path.exists(OUTPUT) else ''
        if old != text:
            sys.exit('Resource.Designer.cs is not up to date: run generate-resource.py')
        print('Resource.Designer.cs is up to date')
        return
    open(OUTPUT, 'w', encoding='utf-8', newline='').write(text)
    print('wrote', os.path.relpath(OUTPUT))


if __name__ == '__main__':
    main()
