/*
 * Keeps ten static list properties in one static class, so any code in the process reads and
 * replaces the same instances.
 */
using System;
using System.Collections.Generic;
using ELROLIA_Models.Oms;

namespace ELROLIA_Models.Global
{
    /// <summary>
    /// The lists that frmMain loads once after log in, shared by every screen.
    /// </summary>
    public static class GlobalModel
    {
        /// <summary>
        /// Each property is null until it is assigned, and a setter replaces the whole list for
        /// every reader at once, without any locking.
        /// </summary>
        public static List<BranchModel> ListBranches { get; set; }
        public static List<CityModel> ListCities { get; set; }
        public static List<ProvinceModel> ListProvinces { get; set; }
        public static List<CourierModel> ListCouriers { get; set; }
        public static List<CourierTypeModel> ListCourierType { get; set; }
        public static List<DepartmentModel> ListAllDepartments { get; set; }
        public static List<LocalAreaTypeModel> ListAllLocalAreaType { get; set; }
        public static List<ZoneModel> ListZones { get; set; }
        public static List<ShipmentTypeModel> ListShipmentTypes { get; set; }
        public static List<VanModel> ListVAN { get; set; }
    }
}
