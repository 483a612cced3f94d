// Stand-in for StrangeIoC: the context a game context subclasses to map its bindings (see README.md).
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.injector.impl;

namespace strange.extensions.context.impl {
	public class MVCSContext {
		public InjectionBinder injectionBinder { get; } = new InjectionBinder();
		public CommandBinder commandBinder { get; }
		public MonoBehaviour contextView { get; }

		public MVCSContext(MonoBehaviour view = null, bool autoStartup = true) {
			contextView = view;
			commandBinder = new CommandBinder(injectionBinder);
			injectionBinder.Bind<InjectionBinder>().ToValue(injectionBinder);
			injectionBinder.Bind<CommandBinder>().ToValue(commandBinder);
			if (autoStartup) Start();
		}
		/// <summary>
		/// Start here runs only mapBindings, then Launch; the real context also instantiates core
		/// components and runs postBindings.
		/// </summary>
		public virtual MVCSContext Start() { mapBindings(); Launch(); return this; }
		protected virtual void mapBindings() { }
		public virtual void Launch() { }
	}
}
