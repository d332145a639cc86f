/// <summary>
/// Forwards component add and remove notifications to the injected IEntitySystemContext, which must
/// be set before either method runs.
/// </summary>
internal sealed class ComponentNotifier
{
	private IEntitySystemContext cntx;

	public ComponentNotifier()
	{
	}

	[Svelto.IoC.Inject]
	public IEntitySystemContext EntitySystemContext
	{
		private get
		{
			return this.cntx;
		}
		set
		{
			this.cntx = value;
		}
	}

	public void NotifyComponentAdded(Framework.ES.IComponent component)
	{
		this.EntitySystemContext.OnComponentAdded(component);
	}

	public void NotifyComponentRemoved(Framework.ES.IComponent component)
	{
		this.EntitySystemContext.OnComponentRemoved(component);
	}
}
