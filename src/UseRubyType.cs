/// <summary>
/// What rubies are spent on; sent to /gold/check and /gold/use by name.
/// </summary>
public enum UseRubyType
{
    NONE = 0,
    RUBY_PURCHASE,
    shopitem_decoparts = RUBY_PURCHASE,
    shortage_tools,
    shortage_material,
    shortage_orderitem,
    buy_money,
    skiptime_crops,
    skiptime_animal,
    skiptime_fruit,
    skiptime_building,
    skiptime_goods,
    skiptime_visitor,
    skiptime_extendfield,
    extend_facilitybox,
}
