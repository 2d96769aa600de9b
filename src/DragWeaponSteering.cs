/*
 * Defines a weapon-category tool on a 3-by-6 grid whose title, icon and two option entries are
 * built from localized lookup strings. Selecting option 0 or 1 passes that index to ApplyOption
 * with a null second argument, and any other index does nothing.
 */
using Impeller;

[ToolId("drag-weapon-steering")]
internal sealed class DragWeaponSteering : Tool
{
    public Vector2i steerDelta = Vector2i.Zero;

    public DragWeaponSteering(ToolContext raw) : base(StringLookup.Get(-100599581), new Vector2i(3, 6), raw)
    {
        Title = Localization.Get(StringLookup.Get(-100599592));
        Icon = Textures.Get(Localization.Get(StringLookup.Get(-100599632)));
        Category = ToolCategory.Weapon;
        // InitializeCells fills Cells first; the next two lines then overwrite entries 0 and 1
        // with cells at (0,1) and (0,4).
        InitializeCells();
        Cells[0] = new GridCell(0, 1);
        Cells[1] = new GridCell(0, 4);
        // The option values 0 and 1 given here are the two cases OnOptionSelected handles.
        Options.Add(new ToolOption(Textures.OptionIcon, 0, Localization.Get(StringLookup.Get(-100604044))));
        Options.Add(new ToolOption(Textures.OptionIcon, 1, Localization.Get(StringLookup.Get(-100604094))));
    }

    protected override void OnActivate()
    {
    }

    protected override void OnDeactivate()
    {
    }

    protected override void OnOptionSelected(ToolbarEntry entry, int hk)
    {
        switch (hk)
        {
            case 0:
                ApplyOption(0, null);
                break;
            case 1:
                ApplyOption(1, null);
                break;
            default:
                break;
        }
    }

    protected override bool CanSelectOption(int hk)
    {
        return true;
    }
}
