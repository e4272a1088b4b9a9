-- PostgreSQL schema behind the SQL Server stand-in: tables, and one function per stored
-- procedure the program calls. Procedure parameters are named as in the C# (without "@");
-- result columns are quoted so they keep the case the C# reads.

-- ===================================================================== tables

-- Agents: role 2 = client, 5 = supplier.
CREATE TABLE IF NOT EXISTS agentes (
    generadorid      serial PRIMARY KEY,
    id_rol           int NOT NULL,
    nombre           text NOT NULL,
    direccion        text,
    ciudad           text,
    provincia        text,
    codigo_postal    text,
    telefonos        text,
    otros_datos      text,
    documento_numero text,            -- CUIT, with or without dashes
    id_empresa       int
);

-- Chart of accounts per company; cuentanumero like 1, 1.01, 1.01.001.
CREATE TABLE IF NOT EXISTS cuentas (
    generadorid  serial PRIMARY KEY,
    id_empresa   int NOT NULL,
    cuentanumero text NOT NULL,
    cuentanombre text NOT NULL,
    imputable    boolean NOT NULL DEFAULT true,
    iva_credito  boolean NOT NULL DEFAULT false  -- the VAT credit account purchase entries debit
);

-- Settlement lines of a dispatch.
CREATE TABLE IF NOT EXISTS despacho_liquidaciones (
    generadorid              serial PRIMARY KEY,
    idn_despacho             text NOT NULL,
    nro_linea                int,
    codigo_concepto          text,
    ltaxabr                  text,
    tipo_obligacion          text,
    monto_concepto           numeric(18,2),
    motivo_garantia          text,
    fecha_vencimiento_motivo timestamp
);

-- Local operations (dispatches).
CREATE TABLE IF NOT EXISTS info_despachos (
    despacho              text PRIMARY KEY,
    destinacion           text,
    identificador_propio  text,         -- the folder
    comprador_vendedor    text,
    cuit_impo_expo        text,
    divisa_fob            text,
    monto_fob             numeric(18,2),
    peso_bruto_bultos     numeric(18,3),
    fecha_oficializacion  timestamp,
    estado_despacho       text,
    responsable           text,
    notas                 text,
    identificador_externo text
);

-- Web access data per company.
CREATE TABLE IF NOT EXISTS datosaccesoweb (
    generadorid                   serial PRIMARY KEY,
    id_empresa                    int NOT NULL UNIQUE,
    empresaid                     text,   -- S4 company id; empty = no S4 access
    username                      text,
    password                      text,
    proyecto                      text,
    usaalphadespachos             int NOT NULL DEFAULT 0,
    cuitdespachantealphadespachos text,
    cuitempresas4                 text,   -- the company's CUIT
    codigoverificador             text
);

-- Local folders of a company, and the movements booked on them.
CREATE TABLE IF NOT EXISTS carpetas (
    generadorid       serial PRIMARY KEY,
    id_empresa        int NOT NULL,
    carpeta           text NOT NULL,
    id_agente         int,
    estado            text,
    solocarpetas      int NOT NULL DEFAULT 0,
    facturacionmanual int NOT NULL DEFAULT 0,
    observaciones     text,
    UNIQUE (id_empresa, carpeta)
);

CREATE TABLE IF NOT EXISTS movimientos_carpeta (
    generadorid serial PRIMARY KEY,
    id_empresa  int NOT NULL,
    carpeta     text NOT NULL,
    tipo        text NOT NULL CHECK (tipo IN ('PROFORMA', 'ANTICIPO', 'COMPRA', 'RENDICION', 'FACTURA')),
    importe     numeric(18,2) NOT NULL DEFAULT 0,
    fecha       timestamp NOT NULL DEFAULT now()
);

-- Purchase voucher headers (IdComprobante = AFIP voucher type code: 1 Factura A, 3 Nota de
-- Credito A, 6 Factura B...). Also what tells whether an AFIP voucher exists.
CREATE TABLE IF NOT EXISTS compras_header (
    generadorid               serial PRIMARY KEY,
    ins_upd                   int,
    creadopor                 int,
    creadoel                  timestamp,
    modificadopor             int,
    modificadoel              timestamp,
    id_empresa                int NOT NULL,
    id_agente_asiento         int NOT NULL,   -- the supplier
    fechaasiento              timestamp,
    idmodulo                  int,
    idoperacion               int,
    n_asientoglobal           numeric,
    n_asientoport             numeric,
    idcomprobante             int NOT NULL,
    n_comprobante             int NOT NULL,
    n_comprobante_letra       text,
    n_comprobante_sucursal    text NOT NULL,  -- point of sale as typed, e.g. 00003
    n_comprobantefiscal       text,
    f_comprobante             timestamp,
    f_concertacion            timestamp,
    f_vencimiento             timestamp,
    idmonedauc                int,
    idmonedaop                int,
    tipodecambiouc_mp         numeric,
    tipodecambio              numeric,
    tipodecambio_modo         text,
    observaciones             text,
    total                     numeric(18,2),
    principal_orig            numeric(18,2),
    iva_gral_orig             numeric(18,2),
    iva_perc_orig             numeric(18,2),
    iibb_perc_orig            numeric(18,2),
    ig_perc_orig              numeric(18,2),
    recarg_com_orig           numeric(18,2),
    recarg_fin_orig           numeric(18,2),
    desc_com_orig             numeric(18,2),
    desc_fin_orig             numeric(18,2),
    tasa_iva_recarg_com       numeric,
    tasa_ivaper_recarg_com    numeric,
    tasa_iibb_recarg_com      numeric,
    tasa_ig_recarg_com        numeric,
    tasa_iva_recarg_fin       numeric,
    tasa_ivaper_recarg_fin    numeric,
    tasa_iibb_recarg_fin      numeric,
    tasa_ig_recarg_fin        numeric,
    tasa_iva_desc_com         numeric,
    tasa_ivaper_desc_com      numeric,
    tasa_iibb_desc_com        numeric,
    tasa_ig_desc_com          numeric,
    tasa_iva_desc_fin         numeric,
    tasa_ivaper_desc_fin      numeric,
    tasa_iibb_desc_fin        numeric,
    tasa_ig_desc_fin          numeric,
    observ_recarg_com         text,
    observ_recarg_fin         text,
    observ_desc_com           text,
    observ_desc_fin           text,
    ingreso_a_stock           text,           -- 'Si' writes a stock voucher
    condicion_imp             int,
    nombre_proveedor_generico text,
    documento_numero_generico text,
    iibb_perc_bsas_orig       numeric(18,2),
    jurisdiccion              text,
    tipo_ingreso              int,
    id_condiva                int
);

-- Purchase voucher lines.
CREATE TABLE IF NOT EXISTS compras_detail (
    generadorid         serial PRIMARY KEY,
    id_compras_header   int NOT NULL REFERENCES compras_header,
    ins_upd             int,
    creadopor           int,
    creadoel            timestamp,
    modificadopor       int,
    modificadoel        timestamp,
    tipo                text,
    codigo              text,
    id_prod_serv        int,
    id_cuenta           int,                -- cuentas.generadorid the net is booked to
    id_unidad_servivio  int,
    precio              numeric(18,2),
    cantidad            numeric(18,4),
    subtotal            numeric(18,2),      -- net
    iva_gral_orig       numeric(18,2),      -- VAT
    iva_perc_orig       numeric(18,2),
    iibb_perc_orig      numeric(18,2),
    ig_perc_orig        numeric(18,2),
    id_a                int,
    depa                text,
    id_b                int,
    depb                text,
    id_c                int,
    depc                text,
    id_d                int,
    depd                text,
    id_ubicacion        int,
    depe                text,
    ubicacion_show      text,
    id_deposito         int,
    deposito            text,
    observaciones       text,
    ingreso_a_stock     text,
    id_rp_certificado   int,
    fecha_certificado   timestamp,
    carpeta             text,
    iibb_perc_bsas_orig numeric(18,2)
);

-- Payments or billing linked to a purchase; a purchase with rows here cannot be saved again.
CREATE TABLE IF NOT EXISTS compras_pagos (
    generadorid       serial PRIMARY KEY,
    id_compras_header int NOT NULL REFERENCES compras_header,
    fecha             timestamp,
    importe           numeric(18,2)
);

-- Closed months per system and module.
CREATE TABLE IF NOT EXISTS cierres_mensuales (
    id_sistema int NOT NULL,
    id_modulo  int NOT NULL,
    year       int NOT NULL,
    month      int NOT NULL,
    PRIMARY KEY (id_sistema, id_modulo, year, month)
);

-- Accounting entries: numbered globally (n_asientoglobal) and per company (n_asientoport).
CREATE TABLE IF NOT EXISTS asientos (
    generadorid       serial PRIMARY KEY,
    id_empresa        int NOT NULL,
    n_asientoglobal   numeric NOT NULL,
    n_asientoport     numeric NOT NULL,
    fecha             timestamp,
    id_modulo         int,
    id_compras_header int REFERENCES compras_header
);

-- Entry lines: an account (id_cuenta) or, for the supplier's line, an agent (id_agente).
CREATE TABLE IF NOT EXISTS asientos_detail (
    generadorid serial PRIMARY KEY,
    id_asiento  int NOT NULL REFERENCES asientos ON DELETE CASCADE,
    id_cuenta   int,
    id_agente   int,
    debe        numeric(18,2) NOT NULL DEFAULT 0,
    haber       numeric(18,2) NOT NULL DEFAULT 0
);

-- Stock vouchers of purchases that enter stock.
CREATE TABLE IF NOT EXISTS comprob_stock (
    generadorid       serial PRIMARY KEY,
    id_compras_header int NOT NULL REFERENCES compras_header,
    fecha             timestamp,
    ingreso_a_stock   text
);

-- AFIP purchase vouchers, written by a plain INSERT in MisComprobantesDA.
CREATE TABLE IF NOT EXISTS AfipScrap_Comprobantes (
    GeneradorId           serial PRIMARY KEY,
    IdConsulta            numeric,
    CuitConsulta          numeric,      -- the receiving company's CUIT
    Fecha                 text,         -- yyyy-mm-dd or dd/mm/yyyy
    Tipo                  int,          -- AFIP voucher type code
    PuntoVenta            int,
    NumeroDesde           int,
    NumeroHasta           int,
    CodigoAutorizacion    text,
    TipoDocumentoEmisor   int,
    NumeroDocumentoEmisor bigint,
    DenominacionReceptor  text,         -- the issuer's name
    TipoCambio            numeric,
    Moneda                text,
    ImporteNetoGravado    numeric(18,2),
    ImporteNetoNoGravado  numeric(18,2),
    ImporteExento         numeric(18,2),
    OtrosTributos         numeric(18,2),
    ImporteIVA            numeric(18,2),
    ImporteOp             numeric(18,2)
);

-- Customs brokers whose dispatches are read from the web.
CREATE TABLE IF NOT EXISTS despachantes (
    generadorid serial PRIMARY KEY,
    nombre      text NOT NULL,
    cuit        text NOT NULL UNIQUE
);

-- Dispatches downloaded from the web, one row per NroDespacho.
CREATE TABLE IF NOT EXISTS despachos_descargados (
    nrodespacho               text PRIMARY KEY,
    fechaoficializacion       timestamp,
    baseimponible             numeric,
    cantidadbultos            numeric,
    cotizacionpagos           numeric,
    montoflete                numeric,
    montofob                  numeric,
    pesoguia                  numeric,
    canal                     text,
    codigoaduana              text,
    codigoaduanaorigendestino text,
    codigodeposito            text,
    compradorvendedor         text,
    condicionventa            text,
    cuitdespachante           text,
    cuitimpoexpo              text,
    cuittransportista         text,
    destinacion               text,
    divisaflete               text,
    divisafob                 text,
    divisaseguro              text,
    documentotransporte       text,
    identificadorpropio       text,
    matriculamediotransporte  text,
    mediotransporte           text,
    nombreimpoexpo            text,
    nroguia                   text,
    nroreferenciainterna      text,
    montoseguro               numeric,
    transporte                text,
    fechallegadatransporte    text,
    fechaappbusquedaavanzada  timestamp,
    descargadoel              timestamp NOT NULL DEFAULT now()
);

-- PostMaria cover sheets, one row per NroDespacho.
CREATE TABLE IF NOT EXISTS caratulas_postmaria (
    nrodespacho                text PRIMARY KEY,
    identificadorpropio        text,
    cotizacionpagos            double precision,
    condicionventa             text,
    codigopaisorigendestino    text,
    mediotransporte            text,
    montofob                   double precision,
    montofobtotdol             double precision,
    montoflete                 double precision,
    montoseguro                double precision,
    cantidadbultos             double precision,
    pesobrutobultos            double precision,
    divisafob                  text,
    divisaflete                text,
    divisaseguro               text,
    nombreimpoexpo             text,
    cuitimpoexpo               text,
    compradorvendedor          text,
    nroregmanifiesto           text,
    nroguia                    text,
    nroreferenciainterna       text,
    cuitdespachante            text,
    fechaoficializacion        timestamp,
    tipoimpoexpo               text,
    estadodeclaracion          text,
    codigoaduana               text,
    codigoaduanaorigendestino  text,
    documentotransporte        text,
    destinacion                text,
    fechaarribo                timestamp,
    ajusteincluir              double precision,
    ajustededucir              double precision,
    fechaestadoofic            timestamp,
    fechaestadosali            timestamp,
    fechaestadopres            timestamp,
    fechaestadodenu            timestamp,
    fechaestadoobsr            timestamp,
    fechaestadoauto            timestamp,
    fechaestadobloq            timestamp,
    fechaestadocanc            timestamp,
    fechaestadovenc            timestamp,
    fechaestadoanul            timestamp,
    fechavencimiento           timestamp,
    fechaembarque              timestamp,
    facturacomercial           text,
    insumosimporttemporardolar double precision,
    insumosimportconsumodolar  double precision,
    fechaliberacion            timestamp,
    fechaprecumplido           timestamp,
    fecharegistracioncumplido  timestamp,
    fechalibramientocumplido   timestamp,
    fechavencimientoembarque   timestamp,
    indicadorbcra              text,
    fechabcra                  timestamp,
    indicadorlna               text,
    declaracioncancelar        text,
    descargadoel               timestamp NOT NULL DEFAULT now()
);

-- S4 folder cover sheets, one row per (empresaid, carpeta).
CREATE TABLE IF NOT EXISTS caratulas_s4 (
    generadorid         serial PRIMARY KEY,
    creadopor           int,
    creadoel            timestamp,
    empresaid           text NOT NULL,
    carpeta             text NOT NULL,
    cuitimportador      text,
    cuitdespachante     text,
    codigosubregimen    text,
    tiposubregimen      text,
    totalfob            numeric(18,2),
    nombredespachante   text,
    nombreimportador    text,
    fechacreacion       timestamp,
    fechamodificacion   timestamp,
    usuariomodificacion text,
    vuestrareferencia   text,
    vendedor            text,
    estado              text,
    caratulabloqueada   int,
    tipooperacion       text,
    UNIQUE (empresaid, carpeta)
);

-- ===================================================================== lists

-- Agents of one role.
CREATE OR REPLACE FUNCTION sp_AgentesBusquedaLoadAll(Id_Rol int)
RETURNS TABLE ("Generadorid" int, "Nombre" text, "Direccion" text, "Ciudad" text,
               "Provincia" text, "Telefonos" text, "Otros_Datos" text, "Documento_Numero" text)
LANGUAGE sql STABLE AS $$
    SELECT a.generadorid, a.nombre, a.direccion, a.ciudad, a.provincia, a.telefonos,
           a.otros_datos, a.documento_numero
    FROM agentes a
    WHERE a.id_rol = sp_AgentesBusquedaLoadAll.Id_Rol
    ORDER BY a.nombre, a.generadorid;
$$;

-- The company's accounts in tree order; non-imputable ones only when asked.
CREATE OR REPLACE FUNCTION sp_Cuentas_Buscador_Arbol_Sel(Esta_Empresa int, IncluirNoImputables int)
RETURNS TABLE ("CuentaNumero" text, "CuentaNombre" text, "Generadorid" int)
LANGUAGE sql STABLE AS $$
    SELECT c.cuentanumero, c.cuentanombre, c.generadorid
    FROM cuentas c
    WHERE c.id_empresa = sp_Cuentas_Buscador_Arbol_Sel.Esta_Empresa
      AND (c.imputable OR sp_Cuentas_Buscador_Arbol_Sel.IncluirNoImputables = 1)
    ORDER BY c.cuentanumero COLLATE "C";
$$;

-- Settlement lines of one dispatch.
CREATE OR REPLACE FUNCTION sp_Despacho_LiquidacionesLoadAll(IDN_DESPACHO text)
RETURNS TABLE ("NRO_LINEA" int, "CODIGO_CONCEPTO" text, "LTAXABR" text, "TIPO_OBLIGACION" text,
               "MONTO_CONCEPTO" numeric, "IDN_DESPACHO" text, "MOTIVO_GARANTIA" text,
               "FECHA_VENCIMIENTO_MOTIVO" timestamp)
LANGUAGE sql STABLE AS $$
    SELECT l.nro_linea, l.codigo_concepto, l.ltaxabr, l.tipo_obligacion, l.monto_concepto,
           l.idn_despacho, l.motivo_garantia, l.fecha_vencimiento_motivo
    FROM despacho_liquidaciones l
    WHERE l.idn_despacho = sp_Despacho_LiquidacionesLoadAll.IDN_DESPACHO
    ORDER BY l.nro_linea, l.generadorid;
$$;

-- Operations, newest first; SinTope 0 returns at most 500 rows, 1 all of them.
CREATE OR REPLACE FUNCTION sp_Consulta_Operaciones_Sel(SinTope int)
RETURNS TABLE ("DESPACHO" text, "DESTINACION" text, "IDENTIFICADOR_PROPIO" text,
               "COMPRADOR_VENDEDOR" text, "CUIT_IMPO_EXPO" text, "DIVISA_FOB" text,
               "MONTO_FOB" numeric, "PESO_BRUTO_BULTOS" numeric, "FECHA_OFICIALIZACION" timestamp,
               "ESTADO_DESPACHO" text, "RESPONSABLE" text, "NOTAS" text,
               "Identificador_Externo" text)
LANGUAGE sql STABLE AS $$
    SELECT o.despacho, o.destinacion, o.identificador_propio, o.comprador_vendedor,
           o.cuit_impo_expo, o.divisa_fob, o.monto_fob, o.peso_bruto_bultos,
           o.fecha_oficializacion, o.estado_despacho, o.responsable, o.notas,
           o.identificador_externo
    FROM info_despachos o
    ORDER BY o.fecha_oficializacion DESC NULLS LAST, o.despacho DESC
    LIMIT CASE WHEN sp_Consulta_Operaciones_Sel.SinTope = 1 THEN NULL ELSE 500 END;
$$;

-- One row per folder of the company (all agents when Id_Agente is 0) with its totals.
-- ValorizadosUnicamente 1: only folders with some amount; SoloCarpetas 1: only folders
-- flagged SoloCarpetas. Reporte does not change the rows.
CREATE OR REPLACE FUNCTION sp_Movimientos_Estado_Carpeta(Id_Empresa int, Id_Agente int,
        Reporte int, SoloCarpetas int, ValorizadosUnicamente int DEFAULT NULL)
RETURNS TABLE ("Carpeta" text, "NombreAgente" text, "Cuit" text, "Id_Agente" int,
               "CuitEmpresa" text, "Estado" text, "SoloCarpetas" int, "FacturacionManual" int,
               "t_Proformas" numeric, "t_Anticipos" numeric, "t_Compras" numeric,
               "t_Rendiciones" numeric, "t_Facturas" numeric)
LANGUAGE sql STABLE AS $$
    SELECT * FROM (
        SELECT c.carpeta, a.nombre, a.documento_numero, c.id_agente, w.cuitempresas4,
               c.estado, c.solocarpetas, c.facturacionmanual,
               coalesce(sum(m.importe) FILTER (WHERE m.tipo = 'PROFORMA'), 0),
               coalesce(sum(m.importe) FILTER (WHERE m.tipo = 'ANTICIPO'), 0),
               coalesce(sum(m.importe) FILTER (WHERE m.tipo = 'COMPRA'), 0),
               coalesce(sum(m.importe) FILTER (WHERE m.tipo = 'RENDICION'), 0),
               coalesce(sum(m.importe) FILTER (WHERE m.tipo = 'FACTURA'), 0)
        FROM carpetas c
        LEFT JOIN agentes a ON a.generadorid = c.id_agente
        LEFT JOIN datosaccesoweb w ON w.id_empresa = c.id_empresa
        LEFT JOIN movimientos_carpeta m ON m.id_empresa = c.id_empresa AND m.carpeta = c.carpeta
        WHERE c.id_empresa = sp_Movimientos_Estado_Carpeta.Id_Empresa
          AND (sp_Movimientos_Estado_Carpeta.Id_Agente = 0
               OR c.id_agente = sp_Movimientos_Estado_Carpeta.Id_Agente)
          AND (sp_Movimientos_Estado_Carpeta.SoloCarpetas <> 1 OR c.solocarpetas = 1)
        GROUP BY c.generadorid, a.generadorid, w.generadorid
        HAVING coalesce(sp_Movimientos_Estado_Carpeta.ValorizadosUnicamente, 0) <> 1
            OR coalesce(sum(abs(m.importe)), 0) <> 0
    ) r
    ORDER BY 1;
$$;

-- The company's web access row.
CREATE OR REPLACE FUNCTION sp_getDatosAccesoWeb(Id_Empresa int)
RETURNS TABLE ("Generadorid" int, "EmpresaId" text, "UserName" text, "Password" text,
               "Proyecto" text, "UsaAlphaDespachos" int, "CuitDespachanteAlphaDespachos" text,
               "CuitEmpresaS4" text, "CodigoVerificador" text)
LANGUAGE sql STABLE AS $$
    SELECT w.generadorid, w.empresaid, w.username, w.password, w.proyecto,
           w.usaalphadespachos, w.cuitdespachantealphadespachos, w.cuitempresas4,
           w.codigoverificador
    FROM datosaccesoweb w
    WHERE w.id_empresa = sp_getDatosAccesoWeb.Id_Empresa;
$$;

-- AFIP purchase vouchers of the company (its CUIT from its web access row), newest first,
-- one row per voucher. idAgente: the supplier with the issuer's CUIT, '' when none;
-- Existe: SI when the voucher is already among the company's purchases (compras_header: same
-- supplier, type, point of sale without leading zeros, number).
CREATE OR REPLACE FUNCTION sp_getDatosComprasAFIP(IdEmpresa int)
RETURNS TABLE ("Generadorid" int, "Fecha" timestamp, "Tipo" text, "PuntodeVenta" int,
               "NnmeroDesde" int, "NnmeroHasta" int, "CAE" text, "TipoDocEmisor" int,
               "NroDocEmisor" bigint, "DenominacionEmisor" text, "TipoCambio" numeric,
               "Moneda" text, "Imp_NetoGravado" numeric, "Imp_Neto_No_Gravado" numeric,
               "Imp_Exento" numeric, "IVA" numeric, "Imp_Total" numeric, "Existe" text,
               "idAgente" text)
LANGUAGE sql STABLE AS $$
    WITH v AS (
        SELECT DISTINCT ON (a.tipo, a.puntoventa, a.numerodesde, a.numerodocumentoemisor) a.*,
               (SELECT min(p.generadorid) FROM agentes p
                 WHERE p.id_rol = 5
                   AND replace(p.documento_numero, '-', '') = a.numerodocumentoemisor::text) AS id_agente
        FROM afipscrap_comprobantes a
        JOIN datosaccesoweb w ON w.id_empresa = sp_getDatosComprasAFIP.IdEmpresa
        WHERE a.cuitconsulta = nullif(regexp_replace(w.cuitempresas4, '\D', '', 'g'), '')::numeric
        ORDER BY a.tipo, a.puntoventa, a.numerodesde, a.numerodocumentoemisor, a.generadorid DESC
    )
    SELECT v.generadorid,
           CASE WHEN v.fecha ~ '^\d{1,2}/\d{1,2}/\d{4}' THEN to_timestamp(v.fecha, 'DD/MM/YYYY')::timestamp
                ELSE v.fecha::timestamp END,
           CASE v.tipo
                WHEN 1 THEN 'FACTURA A'  WHEN 2 THEN 'NOTA DE DEBITO A'  WHEN 3 THEN 'NOTA DE CREDITO A'
                WHEN 6 THEN 'FACTURA B'  WHEN 7 THEN 'NOTA DE DEBITO B'  WHEN 8 THEN 'NOTA DE CREDITO B'
                WHEN 11 THEN 'FACTURA C' WHEN 12 THEN 'NOTA DE DEBITO C' WHEN 13 THEN 'NOTA DE CREDITO C'
                WHEN 51 THEN 'FACTURA M' ELSE v.tipo::text END,
           v.puntoventa, v.numerodesde, v.numerohasta, v.codigoautorizacion,
           v.tipodocumentoemisor, v.numerodocumentoemisor, v.denominacionreceptor,
           v.tipocambio, v.moneda, v.importenetogravado, v.importenetonogravado,
           v.importeexento, v.importeiva, v.importeop,
           CASE WHEN EXISTS (SELECT 1 FROM compras_header c
                              WHERE c.id_empresa = sp_getDatosComprasAFIP.IdEmpresa
                                AND c.id_agente_asiento = v.id_agente AND c.idcomprobante = v.tipo
                                AND ltrim(c.n_comprobante_sucursal, '0') = ltrim(v.puntoventa::text, '0')
                                AND c.n_comprobante = v.numerodesde)
                THEN 'SI' ELSE 'NO' END,
           coalesce(v.id_agente::text, '')
    FROM v
    ORDER BY 2 DESC, v.generadorid DESC;
$$;

-- ===================================================================== web dispatches

-- Broker CUITs to query: that broker, or all when CUIT is empty.
CREATE OR REPLACE FUNCTION sp_Cargar_Despachantes_Sintia(CUIT text DEFAULT '')
RETURNS TABLE ("NOMBRE" text, "CUIT" text)
LANGUAGE sql STABLE AS $$
    SELECT d.nombre, d.cuit
    FROM despachantes d
    WHERE coalesce(sp_Cargar_Despachantes_Sintia.CUIT, '') = ''
       OR d.cuit = sp_Cargar_Despachantes_Sintia.CUIT
    ORDER BY d.nombre;
$$;

-- Stores (or replaces) a downloaded dispatch; the C# sends every parameter (NULL for none).
-- Returns 0.
CREATE OR REPLACE FUNCTION sp_InsertarDespachoDescargado(NroDespacho text,
        FechaOficializacion timestamp, BaseImponible numeric,
        CantidadBultos numeric, CotizacionPagos numeric,
        MontoFlete numeric, MontoFOB numeric,
        PesoGuia numeric, Canal text, CodigoAduana text,
        CodigoAduanaOrigenDestino text, CodigoDeposito text,
        CompradorVendedor text, CondicionVenta text,
        CuitDespachante text, CuitImpoExpo text,
        CuitTransportista text, Destinacion text,
        DivisaFlete text, DivisaFOB text,
        DivisaSeguro text, DocumentoTransporte text,
        IdentificadorPropio text, MatriculaMedioTransporte text,
        MedioTransporte text, NombreImpoExpo text,
        NroGuia text, NroReferenciaInterna text,
        MontoSeguro numeric, Transporte text,
        FechaLlegadaTransporte text, FechaAppBusquedaAvanzada timestamp)
RETURNS int LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    DELETE FROM despachos_descargados d WHERE d.nrodespacho = NroDespacho;
    INSERT INTO despachos_descargados (nrodespacho, fechaoficializacion, baseimponible,
        cantidadbultos, cotizacionpagos, montoflete, montofob, pesoguia, canal, codigoaduana,
        codigoaduanaorigendestino, codigodeposito, compradorvendedor, condicionventa,
        cuitdespachante, cuitimpoexpo, cuittransportista, destinacion, divisaflete, divisafob,
        divisaseguro, documentotransporte, identificadorpropio, matriculamediotransporte,
        mediotransporte, nombreimpoexpo, nroguia, nroreferenciainterna, montoseguro,
        transporte, fechallegadatransporte, fechaappbusquedaavanzada)
    VALUES (NroDespacho, FechaOficializacion, BaseImponible, CantidadBultos, CotizacionPagos,
        MontoFlete, MontoFOB, PesoGuia, Canal, CodigoAduana, CodigoAduanaOrigenDestino,
        CodigoDeposito, CompradorVendedor, CondicionVenta, CuitDespachante, CuitImpoExpo,
        CuitTransportista, Destinacion, DivisaFlete, DivisaFOB, DivisaSeguro,
        DocumentoTransporte, IdentificadorPropio, MatriculaMedioTransporte, MedioTransporte,
        NombreImpoExpo, NroGuia, NroReferenciaInterna, MontoSeguro, Transporte,
        FechaLlegadaTransporte, FechaAppBusquedaAvanzada);
    RETURN 0;
END;
$$;

-- Stores (or replaces) a PostMaria cover sheet; the C# sends every parameter (NULL for none).
-- Returns 0.
CREATE OR REPLACE FUNCTION sp_InsertDespachoPostMariaDescargado(IdentificadorPropio text,
        CotizacionPagos double precision, CondicionVenta text, CodigoPaisOrigenDestino text,
        MedioTransporte text, MontoFOB double precision, MontoFOBTotDol double precision,
        MontoFlete double precision, MontoSeguro double precision,
        CantidadBultos double precision, PesoBrutoBultos double precision, DivisaFOB text,
        DivisaFlete text, DivisaSeguro text, NombreImpoExpo text, CuitImpoExpo text,
        CompradorVendedor text, NroRegManifiesto text, NroGuia text,
        NroReferenciaInterna text, NroDespacho text, CuitDespachante text,
        FechaOficializacion timestamp, TipoImpoExpo text, EstadoDeclaracion text,
        CodigoAduana text, CodigoAduanaOrigenDestino text, DocumentoTransporte text,
        Destinacion text, FechaArribo timestamp, AjusteIncluir double precision,
        AjusteDeducir double precision, FechaEstadoOFIC timestamp, FechaEstadoSALI timestamp,
        FechaEstadoPRES timestamp, FechaEstadoDENU timestamp, FechaEstadoOBSR timestamp,
        FechaEstadoAUTO timestamp, FechaEstadoBLOQ timestamp, FechaEstadoCANC timestamp,
        FechaEstadoVENC timestamp, FechaEstadoANUL timestamp, FechaVencimiento timestamp,
        FechaEmbarque timestamp, FacturaComercial text,
        InsumosImportTemporarDolar double precision, InsumosImportConsumoDolar double precision,
        FechaLiberacion timestamp, FechaPrecumplido timestamp,
        FechaRegistracionCumplido timestamp, FechaLibramientoCumplido timestamp,
        FechaVencimientoEmbarque timestamp, IndicadorBcra text, FechaBcra timestamp,
        IndicadorLNA text, DeclaracionCancelar text)
RETURNS int LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    DELETE FROM caratulas_postmaria c WHERE c.nrodespacho = NroDespacho;
    INSERT INTO caratulas_postmaria (nrodespacho, identificadorpropio, cotizacionpagos,
        condicionventa, codigopaisorigendestino, mediotransporte, montofob, montofobtotdol,
        montoflete, montoseguro, cantidadbultos, pesobrutobultos, divisafob, divisaflete,
        divisaseguro, nombreimpoexpo, cuitimpoexpo, compradorvendedor, nroregmanifiesto,
        nroguia, nroreferenciainterna, cuitdespachante, fechaoficializacion, tipoimpoexpo,
        estadodeclaracion, codigoaduana, codigoaduanaorigendestino, documentotransporte,
        destinacion, fechaarribo, ajusteincluir, ajustededucir, fechaestadoofic,
        fechaestadosali, fechaestadopres, fechaestadodenu, fechaestadoobsr, fechaestadoauto,
        fechaestadobloq, fechaestadocanc, fechaestadovenc, fechaestadoanul, fechavencimiento,
        fechaembarque, facturacomercial, insumosimporttemporardolar, insumosimportconsumodolar,
        fechaliberacion, fechaprecumplido, fecharegistracioncumplido, fechalibramientocumplido,
        fechavencimientoembarque, indicadorbcra, fechabcra, indicadorlna, declaracioncancelar)
    VALUES (NroDespacho, IdentificadorPropio, CotizacionPagos, CondicionVenta,
        CodigoPaisOrigenDestino, MedioTransporte, MontoFOB, MontoFOBTotDol, MontoFlete,
        MontoSeguro, CantidadBultos, PesoBrutoBultos, DivisaFOB, DivisaFlete, DivisaSeguro,
        NombreImpoExpo, CuitImpoExpo, CompradorVendedor, NroRegManifiesto, NroGuia,
        NroReferenciaInterna, CuitDespachante, FechaOficializacion, TipoImpoExpo,
        EstadoDeclaracion, CodigoAduana, CodigoAduanaOrigenDestino, DocumentoTransporte,
        Destinacion, FechaArribo, AjusteIncluir, AjusteDeducir, FechaEstadoOFIC,
        FechaEstadoSALI, FechaEstadoPRES, FechaEstadoDENU, FechaEstadoOBSR, FechaEstadoAUTO,
        FechaEstadoBLOQ, FechaEstadoCANC, FechaEstadoVENC, FechaEstadoANUL, FechaVencimiento,
        FechaEmbarque, FacturaComercial, InsumosImportTemporarDolar, InsumosImportConsumoDolar,
        FechaLiberacion, FechaPrecumplido, FechaRegistracionCumplido, FechaLibramientoCumplido,
        FechaVencimientoEmbarque, IndicadorBcra, FechaBcra, IndicadorLNA, DeclaracionCancelar);
    RETURN 0;
END;
$$;

-- ===================================================================== S4 folders and clients

-- Stores an S4 folder cover sheet, or updates it when (EmpresaId, Carpeta) is already there.
CREATE OR REPLACE FUNCTION sp_CaratulasS4_Ins(Creadopor int, CreadoEl timestamp,
        EmpresaId text, Carpeta text, CuitImportador text, TotalFob numeric,
        FechaCreacion timestamp, FechaModificacion timestamp, CaratulaBloqueada int,
        CuitDespachante text DEFAULT NULL, CodigoSubregimen text DEFAULT NULL,
        TipoSubregimen text DEFAULT NULL, NombreDespachante text DEFAULT NULL,
        NombreImportador text DEFAULT NULL, UsuarioModificacion text DEFAULT NULL,
        VuestraReferencia text DEFAULT NULL, Vendedor text DEFAULT NULL,
        Estado text DEFAULT NULL, TipoOperacion text DEFAULT NULL, OUT GeneradorId numeric)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    UPDATE caratulas_s4 c
       SET cuitimportador = CuitImportador, cuitdespachante = CuitDespachante,
           codigosubregimen = CodigoSubregimen, tiposubregimen = TipoSubregimen,
           totalfob = TotalFob, nombredespachante = NombreDespachante,
           nombreimportador = NombreImportador, fechacreacion = FechaCreacion,
           fechamodificacion = FechaModificacion, usuariomodificacion = UsuarioModificacion,
           vuestrareferencia = VuestraReferencia, vendedor = Vendedor, estado = Estado,
           caratulabloqueada = CaratulaBloqueada, tipooperacion = TipoOperacion
     WHERE c.empresaid = EmpresaId AND c.carpeta = Carpeta
    RETURNING c.generadorid INTO GeneradorId;
    IF NOT FOUND THEN
        INSERT INTO caratulas_s4 AS c (creadopor, creadoel, empresaid, carpeta, cuitimportador,
            cuitdespachante, codigosubregimen, tiposubregimen, totalfob, nombredespachante,
            nombreimportador, fechacreacion, fechamodificacion, usuariomodificacion,
            vuestrareferencia, vendedor, estado, caratulabloqueada, tipooperacion)
        VALUES (Creadopor, CreadoEl, EmpresaId, Carpeta, CuitImportador, CuitDespachante,
            CodigoSubregimen, TipoSubregimen, TotalFob, NombreDespachante, NombreImportador,
            FechaCreacion, FechaModificacion, UsuarioModificacion, VuestraReferencia, Vendedor,
            Estado, CaratulaBloqueada, TipoOperacion)
        RETURNING c.generadorid INTO GeneradorId;
    END IF;
END;
$$;

-- Creates a local folder for the client with that CUIT, unless the company already has it.
CREATE OR REPLACE FUNCTION sp_InsertarCarpetasS4(Id_Empresa int, Carpeta text,
        CuitCliente text, Observaciones text DEFAULT NULL)
RETURNS int LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    INSERT INTO carpetas (id_empresa, carpeta, id_agente, observaciones)
    SELECT Id_Empresa, Carpeta,
           (SELECT min(a.generadorid) FROM agentes a
             WHERE a.id_rol = 2
               AND replace(a.documento_numero, '-', '') = replace(CuitCliente, '-', '')),
           Observaciones
    WHERE NOT EXISTS (SELECT 1 FROM carpetas c
                       WHERE c.id_empresa = Id_Empresa AND c.carpeta = Carpeta);
    RETURN 0;
END;
$$;

-- Creates a client (role 2) unless a client with that CUIT already exists.
CREATE OR REPLACE FUNCTION sp_InsertarClienteS4(Id_Empresa int, NombreCliente text,
        CuitCliente text, Direccion text DEFAULT NULL, Codigo_Postal text DEFAULT NULL,
        Ciudad text DEFAULT NULL, Telefonos text DEFAULT NULL)
RETURNS int LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    INSERT INTO agentes (id_rol, nombre, direccion, ciudad, codigo_postal, telefonos,
                         documento_numero, id_empresa)
    SELECT 2, NombreCliente, Direccion, Ciudad, Codigo_Postal, Telefonos, CuitCliente, Id_Empresa
    WHERE NOT EXISTS (SELECT 1 FROM agentes a
                       WHERE a.id_rol = 2
                         AND replace(a.documento_numero, '-', '') = replace(CuitCliente, '-', ''));
    RETURN 0;
END;
$$;

-- ===================================================================== invoice screen (purchases)

-- Adds a supplier (role 5) and returns its Generadorid.
CREATE OR REPLACE FUNCTION sp_InsertProveedor(Nombre text, Documento_Numero text)
RETURNS int LANGUAGE sql AS $$
    INSERT INTO agentes (id_rol, nombre, documento_numero)
    VALUES (5, sp_InsertProveedor.Nombre, sp_InsertProveedor.Documento_Numero)
    RETURNING generadorid;
$$;

-- 1 when the company already has a purchase (other than Generadorid) with that supplier, voucher
-- type, letter, number and point of sale (compared without leading zeros), else 0. IdModulo and
-- IdOperacion do not narrow the search: a voucher is a duplicate whatever module loaded it.
CREATE OR REPLACE FUNCTION sp_Control_Comprobantes(Generadorid int, Id_Empresa int, Id_Agente int,
        IdModulo int, IdOperacion int, IdComprobante int, N_Comprobante int,
        N_Comprobante_Letra text, N_Comprobante_Sucursal text)
RETURNS int LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN EXISTS (
        SELECT 1 FROM compras_header h
        WHERE h.generadorid <> sp_Control_Comprobantes.Generadorid
          AND h.id_empresa = sp_Control_Comprobantes.Id_Empresa
          AND h.id_agente_asiento = sp_Control_Comprobantes.Id_Agente
          AND h.idcomprobante = sp_Control_Comprobantes.IdComprobante
          AND h.n_comprobante_letra = sp_Control_Comprobantes.N_Comprobante_Letra
          AND h.n_comprobante = sp_Control_Comprobantes.N_Comprobante
          AND ltrim(h.n_comprobante_sucursal, '0') = ltrim(sp_Control_Comprobantes.N_Comprobante_Sucursal, '0'))
    THEN 1 ELSE 0 END;
$$;

-- 1 when the purchase Generadorid has payments or billing linked, else 0 (so 0 for a new one).
CREATE OR REPLACE FUNCTION sp_Compras_Vtas_Control_Grabar(Generadorid int, IdModulo int)
RETURNS int LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN EXISTS (SELECT 1 FROM compras_pagos p
                              WHERE p.id_compras_header = sp_Compras_Vtas_Control_Grabar.Generadorid)
           THEN 1 ELSE 0 END;
$$;

-- 0 with the reason in Mensaje when the month of Fecha is closed for the system and module;
-- 1 with an empty Mensaje when it is open.
CREATE OR REPLACE FUNCTION sp_Control_CierresMensuales_Modulos(Id_Sistema int, IdModulo int,
        Fecha timestamp, OUT Mensaje text, OUT return_value int)
LANGUAGE plpgsql STABLE AS $$
#variable_conflict use_variable
BEGIN
    IF EXISTS (SELECT 1 FROM cierres_mensuales c
                WHERE c.id_sistema = Id_Sistema AND c.id_modulo = IdModulo
                  AND c.year = extract(year FROM Fecha) AND c.month = extract(month FROM Fecha)) THEN
        Mensaje := format('El mes %s del módulo %s está cerrado.', to_char(Fecha, 'MM/YYYY'), IdModulo);
        return_value := 0;
    ELSE
        Mensaje := '';
        return_value := 1;
    END IF;
END;
$$;

-- 0 with the next global entry number and the company's next entry number. The entries table is
-- locked against other writers until the caller's transaction ends, so the numbers stay free
-- for it.
CREATE OR REPLACE FUNCTION sp_NumerosdeAsientos_Ins(Id_Empresa int, OUT N_AsientoGlobal numeric,
        OUT N_AsientoPort numeric, OUT return_value int)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    LOCK TABLE asientos IN EXCLUSIVE MODE;
    SELECT coalesce(max(a.n_asientoglobal), 0) + 1 INTO N_AsientoGlobal FROM asientos a;
    SELECT coalesce(max(a.n_asientoport), 0) + 1 INTO N_AsientoPort
      FROM asientos a WHERE a.id_empresa = Id_Empresa;
    return_value := 0;
END;
$$;

-- 1 when an entry with that global number, or that company number in that company, exists.
CREATE OR REPLACE FUNCTION sp_Control_NumerosdeAsientos_Existentes(Id_Empresa int,
        N_AsientoGlobal numeric, N_AsientoPort numeric)
RETURNS int LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN EXISTS (
        SELECT 1 FROM asientos a
        WHERE a.n_asientoglobal = sp_Control_NumerosdeAsientos_Existentes.N_AsientoGlobal
           OR (a.id_empresa = sp_Control_NumerosdeAsientos_Existentes.Id_Empresa
               AND a.n_asientoport = sp_Control_NumerosdeAsientos_Existentes.N_AsientoPort))
    THEN 1 ELSE 0 END;
$$;

-- Stores a purchase header and returns its id. The caller sends Ins_Upd 0 (insert); the header
-- carries no id, so there is nothing to update.
CREATE OR REPLACE FUNCTION sp_Compras_Header_Ins_Upd(Ins_Upd int, CreadoPor int, Creadoel timestamp,
        ModificadoPor int, ModificadoEl timestamp, Id_Empresa int, Id_Agente_Asiento int,
        FechaAsiento timestamp, IdModulo int, IdOperacion int, N_AsientoGlobal numeric,
        N_AsientoPort numeric, IdComprobante int, N_Comprobante int, N_Comprobante_Letra text,
        N_Comprobante_Sucursal text, N_ComprobanteFiscal text, F_Comprobante timestamp,
        F_Concertacion timestamp, F_Vencimiento timestamp, idMonedaUC int, idMonedaOp int,
        TipodeCambioUC_MP numeric, TipodeCambio numeric, TipodeCambio_Modo text,
        Observaciones text, Total numeric, principal_orig numeric, IVA_Gral_orig numeric,
        IVA_Perc_orig numeric, IIBB_Perc_orig numeric, IG_Perc_orig numeric,
        Recarg_Com_orig numeric, Recarg_Fin_orig numeric, Desc_Com_orig numeric,
        Desc_Fin_orig numeric, Tasa_IVA_Recarg_Com numeric, Tasa_IVAPer_Recarg_Com numeric,
        Tasa_IIBB_Recarg_Com numeric, Tasa_IG_Recarg_Com numeric, Tasa_IVA_Recarg_Fin numeric,
        Tasa_IVAPer_Recarg_Fin numeric, Tasa_IIBB_Recarg_Fin numeric, Tasa_IG_Recarg_Fin numeric,
        Tasa_IVA_Desc_Com numeric, Tasa_IVAPer_Desc_Com numeric, Tasa_IIBB_Desc_Com numeric,
        Tasa_IG_Desc_Com numeric, Tasa_IVA_Desc_Fin numeric, Tasa_IVAPer_Desc_Fin numeric,
        Tasa_IIBB_Desc_Fin numeric, Tasa_IG_Desc_Fin numeric, Observ_Recarg_Com text,
        Observ_Recarg_Fin text, Observ_Desc_Com text, Observ_Desc_Fin text,
        Ingreso_a_Stock text, Condicion_Imp int, Nombre_Proveedor_Generico text,
        Documento_Numero_Generico text, IIBB_Perc_BsAs_orig numeric, Jurisdiccion text,
        Tipo_Ingreso int, Id_CondIVA int)
RETURNS int LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    nuevo int;
BEGIN
    INSERT INTO compras_header (ins_upd, creadopor, creadoel, modificadopor, modificadoel,
        id_empresa, id_agente_asiento, fechaasiento, idmodulo, idoperacion, n_asientoglobal,
        n_asientoport, idcomprobante, n_comprobante, n_comprobante_letra, n_comprobante_sucursal,
        n_comprobantefiscal, f_comprobante, f_concertacion, f_vencimiento, idmonedauc, idmonedaop,
        tipodecambiouc_mp, tipodecambio, tipodecambio_modo, observaciones, total, principal_orig,
        iva_gral_orig, iva_perc_orig, iibb_perc_orig, ig_perc_orig, recarg_com_orig,
        recarg_fin_orig, desc_com_orig, desc_fin_orig, tasa_iva_recarg_com, tasa_ivaper_recarg_com,
        tasa_iibb_recarg_com, tasa_ig_recarg_com, tasa_iva_recarg_fin, tasa_ivaper_recarg_fin,
        tasa_iibb_recarg_fin, tasa_ig_recarg_fin, tasa_iva_desc_com, tasa_ivaper_desc_com,
        tasa_iibb_desc_com, tasa_ig_desc_com, tasa_iva_desc_fin, tasa_ivaper_desc_fin,
        tasa_iibb_desc_fin, tasa_ig_desc_fin, observ_recarg_com, observ_recarg_fin,
        observ_desc_com, observ_desc_fin, ingreso_a_stock, condicion_imp,
        nombre_proveedor_generico, documento_numero_generico, iibb_perc_bsas_orig, jurisdiccion,
        tipo_ingreso, id_condiva)
    VALUES (Ins_Upd, CreadoPor, Creadoel, ModificadoPor, ModificadoEl, Id_Empresa,
        Id_Agente_Asiento, FechaAsiento, IdModulo, IdOperacion, N_AsientoGlobal, N_AsientoPort,
        IdComprobante, N_Comprobante, N_Comprobante_Letra, N_Comprobante_Sucursal,
        N_ComprobanteFiscal, F_Comprobante, F_Concertacion, F_Vencimiento, idMonedaUC, idMonedaOp,
        TipodeCambioUC_MP, TipodeCambio, TipodeCambio_Modo, Observaciones, Total, principal_orig,
        IVA_Gral_orig, IVA_Perc_orig, IIBB_Perc_orig, IG_Perc_orig, Recarg_Com_orig,
        Recarg_Fin_orig, Desc_Com_orig, Desc_Fin_orig, Tasa_IVA_Recarg_Com, Tasa_IVAPer_Recarg_Com,
        Tasa_IIBB_Recarg_Com, Tasa_IG_Recarg_Com, Tasa_IVA_Recarg_Fin, Tasa_IVAPer_Recarg_Fin,
        Tasa_IIBB_Recarg_Fin, Tasa_IG_Recarg_Fin, Tasa_IVA_Desc_Com, Tasa_IVAPer_Desc_Com,
        Tasa_IIBB_Desc_Com, Tasa_IG_Desc_Com, Tasa_IVA_Desc_Fin, Tasa_IVAPer_Desc_Fin,
        Tasa_IIBB_Desc_Fin, Tasa_IG_Desc_Fin, Observ_Recarg_Com, Observ_Recarg_Fin,
        Observ_Desc_Com, Observ_Desc_Fin, Ingreso_a_Stock, Condicion_Imp,
        Nombre_Proveedor_Generico, Documento_Numero_Generico, IIBB_Perc_BsAs_orig, Jurisdiccion,
        Tipo_Ingreso, Id_CondIVA)
    RETURNING generadorid INTO nuevo;
    RETURN nuevo;
END;
$$;

-- Stores one line of a purchase; returns 0.
CREATE OR REPLACE FUNCTION sp_Compras_Detail_Ins_Upd(Ins_Upd int, CreadoPor int, Creadoel timestamp,
        ModificadoPor int, ModificadoEl timestamp, Id_Compras_Header numeric, Tipo text,
        Codigo text, Id_Prod_Serv int, Id_Cuenta int, Id_Unidad_Servivio int, Precio numeric,
        Cantidad numeric, SubTotal numeric, IVA_Gral_orig numeric, IVA_Perc_orig numeric,
        IIBB_Perc_orig numeric, IG_Perc_orig numeric, Id_A int, DepA text, Id_B int, DepB text,
        Id_C int, DepC text, Id_D int, DepD text, Id_Ubicacion int, DepE text,
        Ubicacion_Show text, Id_Deposito int, Deposito text, Observaciones text,
        Ingreso_a_Stock text, Id_RP_Certificado int, Fecha_Certificado timestamp, Carpeta text,
        IIBB_Perc_BsAs_orig numeric)
RETURNS int LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    INSERT INTO compras_detail (id_compras_header, ins_upd, creadopor, creadoel, modificadopor,
        modificadoel, tipo, codigo, id_prod_serv, id_cuenta, id_unidad_servivio, precio, cantidad,
        subtotal, iva_gral_orig, iva_perc_orig, iibb_perc_orig, ig_perc_orig, id_a, depa, id_b,
        depb, id_c, depc, id_d, depd, id_ubicacion, depe, ubicacion_show, id_deposito, deposito,
        observaciones, ingreso_a_stock, id_rp_certificado, fecha_certificado, carpeta,
        iibb_perc_bsas_orig)
    VALUES (Id_Compras_Header, Ins_Upd, CreadoPor, Creadoel, ModificadoPor, ModificadoEl, Tipo,
        Codigo, Id_Prod_Serv, Id_Cuenta, Id_Unidad_Servivio, Precio, Cantidad, SubTotal,
        IVA_Gral_orig, IVA_Perc_orig, IIBB_Perc_orig, IG_Perc_orig, Id_A, DepA, Id_B, DepB, Id_C,
        DepC, Id_D, DepD, Id_Ubicacion, DepE, Ubicacion_Show, Id_Deposito, Deposito,
        Observaciones, Ingreso_a_Stock, Id_RP_Certificado, Fecha_Certificado, Carpeta,
        IIBB_Perc_BsAs_orig);
    RETURN 0;
END;
$$;

-- Writes (or rewrites) the accounting entry of a stored purchase: each line's net debited to its
-- account, the lines' VAT debited to the company's VAT credit account (cuentas.iva_credito), and
-- the header's Total credited to the supplier. A credit note (types 3, 8, 13) swaps the sides.
-- The entry balances when Total = net + VAT. Also writes the stock voucher when Ingreso_a_Stock
-- is 'Si'. Returns 0; 1 when the header does not exist; 2 when there is VAT and the company
-- has no VAT credit account.
CREATE OR REPLACE FUNCTION sp_Compras_Asiento_Comprob_Stock_Ins_Upd(Id_Compras_Header numeric)
RETURNS int LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    h          compras_header;
    cuenta_iva int;
    iva        numeric;
    s          int;     -- 1, or -1 for a credit note
    asiento    int;
BEGIN
    SELECT * INTO h FROM compras_header c WHERE c.generadorid = Id_Compras_Header;
    IF NOT FOUND THEN
        RETURN 1;
    END IF;
    s := CASE WHEN h.idcomprobante IN (3, 8, 13) THEN -1 ELSE 1 END;

    SELECT coalesce(sum(d.iva_gral_orig), 0) INTO iva
      FROM compras_detail d WHERE d.id_compras_header = h.generadorid;
    SELECT min(c.generadorid) INTO cuenta_iva
      FROM cuentas c WHERE c.id_empresa = h.id_empresa AND c.iva_credito;
    IF iva <> 0 AND cuenta_iva IS NULL THEN
        RETURN 2;
    END IF;

    DELETE FROM asientos a WHERE a.id_compras_header = h.generadorid;
    DELETE FROM comprob_stock cs WHERE cs.id_compras_header = h.generadorid;

    INSERT INTO asientos (id_empresa, n_asientoglobal, n_asientoport, fecha, id_modulo,
                          id_compras_header)
    VALUES (h.id_empresa, h.n_asientoglobal, h.n_asientoport, h.fechaasiento, h.idmodulo,
            h.generadorid)
    RETURNING generadorid INTO asiento;

    -- Net of each line and VAT to the debit, total to the supplier's credit (sides swapped by s).
    INSERT INTO asientos_detail (id_asiento, id_cuenta, debe, haber)
    SELECT asiento, d.id_cuenta, greatest(s * d.subtotal, 0), greatest(-s * d.subtotal, 0)
      FROM compras_detail d
     WHERE d.id_compras_header = h.generadorid AND d.subtotal <> 0
     ORDER BY d.generadorid;
    IF iva <> 0 THEN
        INSERT INTO asientos_detail (id_asiento, id_cuenta, debe, haber)
        VALUES (asiento, cuenta_iva, greatest(s * iva, 0), greatest(-s * iva, 0));
    END IF;
    INSERT INTO asientos_detail (id_asiento, id_agente, debe, haber)
    VALUES (asiento, h.id_agente_asiento, greatest(-s * h.total, 0), greatest(s * h.total, 0));

    IF h.ingreso_a_stock = 'Si' THEN
        INSERT INTO comprob_stock (id_compras_header, fecha, ingreso_a_stock)
        VALUES (h.generadorid, h.fechaasiento, h.ingreso_a_stock);
    END IF;
    RETURN 0;
END;
$$;
