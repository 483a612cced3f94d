// Stand-in for StrangeIoC: commands and the binder that runs them when a bound signal is dispatched (see README.md). A binding
// InSequence runs its next command when the one before ends (Release, or at once if not retained); Fail ends the sequence.
using System;
using System.Collections.Generic;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.command.impl {
	public abstract class Command {
		public InjectionBinder injectionBinder { get; set; }
		public CommandBinder commandBinder { get; set; }
		public bool retain { get; private set; }
		public abstract void Execute();
		public virtual void Retain() { retain = true; commandBinder?.retained.Add(this); }
		internal Action next;
		public virtual void Release() { retain = false; commandBinder?.retained.Remove(this); var n = next; next = null; n?.Invoke(); }
		public virtual void Fail() { next = null; Release(); }
	}

	public class CommandBinding {
		internal readonly List<Type> commands = new List<Type>();
		internal bool sequence;
		public CommandBinding To<T>() where T : Command { commands.Add(typeof(T)); return this; }
		public CommandBinding InSequence() { sequence = true; return this; }
	}

	public class CommandBinder {
		readonly InjectionBinder injectionBinder;
		readonly Dictionary<Type, CommandBinding> bindings = new Dictionary<Type, CommandBinding>();
		internal readonly HashSet<Command> retained = new HashSet<Command>();
		public CommandBinder(InjectionBinder injectionBinder) { this.injectionBinder = injectionBinder; }

		public CommandBinding Bind<T>() where T : BaseSignal {
			if (bindings.TryGetValue(typeof(T), out var b)) return b;
			if (injectionBinder.GetBinding(typeof(T)) == null) injectionBinder.Bind<T>().ToSingleton();
			var signal = injectionBinder.GetInstance<T>();
			bindings[typeof(T)] = b = new CommandBinding();
			signal.dispatched += args => ReactTo(b, signal.GetTypes(), args);
			return b;
		}

		void ReactTo(CommandBinding b, Type[] types, object[] args) {
			var values = new InjectionBinding[args.Length];
			var commands = new List<Command>();
			try {
				for (int i = 0; i < args.Length; i++) values[i] = injectionBinder.Bind(types[i]).ToValue(args[i]);
				foreach (var t in b.commands) {
					// Each dispatch builds fresh commands here, whereas real StrangeIoC can reuse
					// pooled commands per binding.
					var c = (Command)Activator.CreateInstance(t);
					c.injectionBinder = injectionBinder;
					c.commandBinder = this;
					commands.Add(injectionBinder.Inject(c));
				}
			} finally {
				foreach (var v in values) injectionBinder.Remove(v);
			}
			if (b.sequence) RunFrom(commands, 0);
			else foreach (var c in commands) Run(c);
		}

		void RunFrom(List<Command> commands, int i) {
			if (i == commands.Count) return;
			commands[i].next = () => RunFrom(commands, i + 1);
			Run(commands[i]);
		}

		static void Run(Command c) {
			c.Execute();
			if (!c.retain) c.Release();
		}
	}
}
