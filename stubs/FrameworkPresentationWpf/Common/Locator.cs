// Stand-in for the UI framework's view locator (Keysight.XFramework.Common.Locator): the path of a
// view model in the view tree, one token per level.
namespace Keysight.XFramework.Common
{
    using System.Collections.Generic;
    using System.Linq;

    public class Locator
    {
        private readonly List<LocatorToken> m_tokens;

        private Locator(IEnumerable<LocatorToken> tokens)
        {
            m_tokens = tokens.ToList();
        }

        public static Locator CreateRoot(string name)
        {
            return new Locator(new[] { new LocatorToken(name, 0) });
        }

        public static Locator Combine(Locator locator, string name)
        {
            return locator.CreateChild(name);
        }

        public Locator CreateChild(string name)
        {
            return CreateChild(name, 0);
        }

        public Locator CreateChild(string name, int index)
        {
            return new Locator(m_tokens.Concat(new[] { new LocatorToken(name, index) }));
        }

        /// <summary>The ancestor at <paramref name="level"/> counted from the root (level 0): this locator's first level + 1 tokens.</summary>
        public Locator Ancestor(int level)
        {
            return new Locator(m_tokens.Take(level + 1));
        }

        public LocatorToken this[int index]
        {
            get { return m_tokens[index]; }
        }

        public LocatorToken LeafToken
        {
            get { return m_tokens[m_tokens.Count - 1]; }
        }

        public override string ToString()
        {
            return string.Join("/", m_tokens.Select(t => t.ToString()));
        }

        public override bool Equals(object obj)
        {
            Locator other = obj as Locator;
            return other != null && other.ToString() == ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public static bool operator ==(Locator a, Locator b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(Locator a, Locator b)
        {
            return !(a == b);
        }
    }

    public class LocatorToken
    {
        public LocatorToken(string name, int index)
        {
            Name = name;
            Index = index;
        }

        public string Name { get; private set; }

        public int Index { get; private set; }

        public override string ToString()
        {
            return Index == 0 ? Name : Name + "[" + Index + "]";
        }
    }
}
